/*
 * Keeps a label's alpha and outline in step with whether its control is interactable. Start picks
 * UpdateEnable or UpdateDisable as _Update. Each one, when it sees the state change, restyles the
 * text and swaps in the other, so work happens only on transitions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Core.UI
{
    public class ButtonChildText : Utility.ActionBase
    {
        [SerializeField] private CanvasGroup _CanvasGroup;
        
        private Button _Button;
        private Text _Text;
        private Outline _Outline;
        
        private void Start()
        {
            // The search starts at the parent, so a Button on this object itself is not found.
            _Button = transform.parent.GetComponentInParent<Button>();
            if (_Button == null && _CanvasGroup == null)
            {
                Destroy(this);
                return;
            }
            
            _Text = GetComponent<Text>();
            _Outline = GetComponent<Outline>();
            if (Interactable)
            {
                _Update = UpdateEnable;
            }
            else
            {
                // Disabled text takes the alpha of the button's disabled color. When only a
                // CanvasGroup is set, it uses ColorBlock.defaultColorBlock instead.
                _Text.SetColorA((_Button ? _Button.colors : ColorBlock.defaultColorBlock).disabledColor.a);
                if (_Outline) _Outline.enabled = false;
                _Update = UpdateDisable;
            }
        }
        
        private void UpdateEnable()
        {
            if (!Interactable)
            {
                _Text.SetColorA((_Button ? _Button.colors : ColorBlock.defaultColorBlock).disabledColor.a);
                if (_Outline) _Outline.enabled = false;
                _Update = UpdateDisable;
            }
        }
        private void UpdateDisable()
        {
            if (Interactable)
            {
                _Text.SetColorA(1f);
                if (_Outline) _Outline.enabled = true;
                _Update = UpdateEnable;
            }
        }

        /// <summary>
        /// An assigned CanvasGroup takes priority over the Button.
        /// </summary>
        private bool Interactable => _CanvasGroup ? _CanvasGroup.interactable : _Button.interactable;
    }
}
