using TMPro;
using UnityEngine;

public class TextLocalizer : MonoBehaviour{
    public string id;
    public int enFontSize;

    /// <summary>
    /// Sets the text once on Start. Does nothing without a TextMeshProUGUI on the same object.
    /// </summary>
    void Start () {
        var text = GetComponent<TextMeshProUGUI>();
        if(text == null){
            return;
        }
        text.text = SingletonMonoBehaviour<LocalizeMgr>.Instance.Get(id);

        // Zero, or Japanese text, keeps the font size set in the scene.
        if(enFontSize != 0 && !SingletonMonoBehaviour<LocalizeMgr>.Instance.IsJP){
            text.fontSize = enFontSize;
        }
    }
}
