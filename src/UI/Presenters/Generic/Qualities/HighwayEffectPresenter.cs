/*
 * Shows a small icon with a signed level and a tooltip for one effect, looking up the sprite by
 * name.
 */
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
    public class HighwayEffectPresenter : Presenter, IHighwayEffectPresenter
    {
        public Image Icon;
        public HyperText Level;
        
        /// <summary>
        /// Zero and positive levels get a "+" prefix, while negatives keep their own minus: 2 gives
        /// "+2", 0 gives "+0" and -1 gives "-1". The icon name is also used as the tooltip's title.
        /// </summary>
        public void Init(string iconName, string description, int level, IWellKnownSpriteProvider spriteProvider)
        {
            Level.text = (level >= 0 ? "+" : string.Empty) + level;
            Tooltip.Bind(gameObject, iconName, description);

            Icon.sprite = spriteProvider.GetByName(iconName);
        }
        
        public override string PrefabPath {get { return "Prefabs/UI/Views/Generic/Quality Icons/HighwayEffectPresenter"; } }
    }
}
