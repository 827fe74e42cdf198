/*
 * Caches the label's colour once, on the first disable, and works with whichever text component
 * the object carries.
 */
using UnityEngine;

namespace MelriRia
{
    // Sits on a bet label (tk2dTextMesh or TextMeshPro): shows the bet in the disabled colour while the balance cannot cover it.
    public class LabelFontChanger : MonoBehaviour, ILabelFontChanger
    {
        public Color disabledBetColor = new Color(1f, 0.2f, 0.2f, 1f);
        private Color enabledBetColor;
        private bool hasEnabledBetColor = false;

        public void ChangeColorToDisabledBet()
        {
            // Captured only once, because a second disable in a row would otherwise record the
            // disabled colour as the enabled one.
            if (!hasEnabledBetColor)
            {
                enabledBetColor = getColor();
                hasEnabledBetColor = true;
            }
            setColor(disabledBetColor);
        }

        public void RevertColorToEnabledBet()
        {
            // Before any disable there is nothing cached, so reverting leaves the colour as it is.
            if (hasEnabledBetColor)
            {
                setColor(enabledBetColor);
            }
        }

        private Color getColor()
        {
            tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
            if (textMesh != null)
            {
                return textMesh.color;
            }
            TMPro.TMP_Text text = GetComponent<TMPro.TMP_Text>();
            // tk2dTextMesh wins when both are present; with neither, white is reported.
            return text != null ? text.color : Color.white;
        }

        private void setColor(Color color)
        {
            tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
            if (textMesh != null)
            {
                textMesh.color = color;
            }
            // Unlike getColor, this colours both components when a label carries both.
            TMPro.TMP_Text text = GetComponent<TMPro.TMP_Text>();
            if (text != null)
            {
                text.color = color;
            }
        }
    }
}
