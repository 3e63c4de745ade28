/*
 * Holds a confirmation dialog's OK button and text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Confirm : MonoBehaviour
{
    public Button ok;
    public TextMeshProUGUI content;
}
