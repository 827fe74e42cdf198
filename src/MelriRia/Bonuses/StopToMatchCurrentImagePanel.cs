/*
 * Shows one image panel per round, each with a frame and an image sprite. A panel is dimmed to 20%
 * alpha or highlighted at full alpha, and a highlighted image is also scaled up to 1.2.
 * EnablePanel and DisablePanel tween these changes over half a second, while DisableAllPanels sets
 * the dim color at once. SetPanelSprite maps a sprite index through _spriteNames, so the index
 * must be below that list's count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
public class StopToMatchCurrentImagePanel : MonoBehaviour
{
    [Serializable]
    public struct ImagePanel
    {
        public tk2dSprite FrameSprite;
        public tk2dSprite ImageSprite;
    }

    public List<ImagePanel> _imagePanels;
    public List<string> _spriteNames;
    Color _filterOutColor = new Color(1f, 1f, 1f, 0.2f);
    Color _highlightColor = new Color(1f, 1f, 1f, 1f);

    void Start()
    {
        DisableAllPanels();
    }

    void Update()
    {
        
    }

    void AddFadeToColorTween(tk2dSprite sprite, Color color, float duration)
    {
        ColorTweenProperty fadeColor = new ColorTweenProperty("color", color, false);
        var config = new GoTweenConfig()
            .addTweenProperty(fadeColor);
        GoTween textColorTween = new GoTween(sprite, duration, config, t => {});
        Go.addTween(textColorTween);
    }

    public void EnablePanel(int panelIndex)
    {
        ImagePanel panel = _imagePanels[panelIndex];

		float duration = 0.5f;
        AddFadeToColorTween(panel.ImageSprite, _highlightColor, duration);
        AddFadeToColorTween(panel.FrameSprite, _highlightColor, duration);

		GoTweenChain chain = new GoTweenChain();
		// Scaling up marks the current target; DisablePanel scales the image back to 1 so that
		// only the active panel stands out.
		GoTweenChain scaleUpAct = chain.append(panel.ImageSprite.gameObject.transform.scaleTo(duration, new Vector3(1.2f, 1.2f, 1f)));

		chain.play();
    }

    public void DisablePanel(int panelIndex)
    {
        ImagePanel panel = _imagePanels[panelIndex];

		float duration = 0.5f;
        AddFadeToColorTween(panel.ImageSprite, _filterOutColor, duration);
        AddFadeToColorTween(panel.FrameSprite, _filterOutColor, duration);

		GoTweenChain chain = new GoTweenChain();
		GoTweenChain scaleUpAct = chain.append(panel.ImageSprite.gameObject.transform.scaleTo(duration, new Vector3(1f, 1f, 1f)));

		chain.play();
    }

    public void DisableAllPanels()
    {
        foreach (ImagePanel panel in _imagePanels)
        {
            // Set directly rather than tweened, so panels are dimmed before any animation runs.
            panel.ImageSprite.color = _filterOutColor;
            panel.FrameSprite.color = _filterOutColor;
        }
    }

    public void SetPanelSprite(int panelIndex, int spriteIndex)
    {
        bool spriteExists = _imagePanels[panelIndex].ImageSprite.SetSprite(_spriteNames[spriteIndex]);
    }
}

}
