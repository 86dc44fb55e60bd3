using UnityEngine;

/// <summary>
/// Shows a number as digit sprites: child i shows the i-th character as sprite "num_<c>";
/// children past the text are hidden.
/// </summary>
public class ImageNumberSet : MonoBehaviour
{
    public void SetNumber(string number)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(i < number.Length);
            UISprite sprite = child.GetComponent<UISprite>();
            if (i < number.Length && null != sprite)
            {
                sprite.spriteName = "num_" + number[i];
            }
        }
    }
}
