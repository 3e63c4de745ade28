/*
 * Holds only a public integer id for this toggle.
 */
using UnityEngine;
using UnityEngine.UI;

//このオブジェクトのサイズを変更して選択するGOを増やす
public class PlayerGenTgl : MonoBehaviour {
    public int id;
}
