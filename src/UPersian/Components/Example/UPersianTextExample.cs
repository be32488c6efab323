/*
 * On Awake, sets a Persian sentence on the assigned RtlText. It then prints the displayed text,
 * BaseText, and BaseText run through UPersianUtils.RtlFix.
 */
using UnityEngine;

namespace UPersian.Components.Example
{
    public class UPersianTextExample : MonoBehaviour
    {
        [SerializeField]
        private RtlText upText = null;

        void Awake()
        {
            upText.text = "سلام بدون نیاز به تغییر متن!";

            print(upText.text);
            print(upText.BaseText);

            // Usage of UPersianUtils:
            print(Utils.UPersianUtils.RtlFix(upText.BaseText));
        }
    }
}
