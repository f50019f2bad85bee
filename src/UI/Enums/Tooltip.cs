/*
 * Defines two nested enums whose members carry DescriptionAttribute text, and reflection helpers
 * that read that text back, either as a display name or parsed as an experience amount.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Galdelio.Assets.Code.Galdelio.UI.Enums
{
    public class DiscoveryInteraction
    {
        [Description("Interaction")]
        public enum Type
        {
            [Description("Interact")]Interact,
            [Description("Loot")]Loot,
            [Description("Break Open")]BreakOpen,
            [Description("Smash through")] SmashThrough,
        }
        
        /// <summary>
        /// Finds the enum's public field by the name that ToString returns and reads its
        /// Description, so BreakOpen gives "Break Open"; a member without the attribute returns its
        /// own name.
        /// </summary>
        public static String GetHumanReadableName(Enum e)
        {
            string stringValue = e.ToString();
            System.Type type = e.GetType();
            FieldInfo fi = type.GetField(stringValue);
            var descriptionAttribute = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
            return descriptionAttribute != null ? descriptionAttribute.Description : stringValue;
        }
    }

    public class AgentTierReward
    {
        [Description("Interaction")]
        public enum Type
        {
            [Description("57")]Tier1Exp57 = 1,
            [Description("114")]Tier2Exp114 = 2,
            [Description("171")]Tier3Exp171 = 3,
            [Description("229")]Tier4Exp229 = 4,
            [Description("286")]Tier5Exp286 = 5,
            [Description("343")]Tier6Exp343 = 6,
            [Description("400")]Tier7Exp400 = 7,
        }
        
        /// <summary>
        /// Parses the member's Description as an integer, so Tier3Exp171 yields 171. Description
        /// text must be an integer or Int32.Parse throws, and a member with no attribute yields 57.
        /// </summary>
        public static int GetRewardExperience(Enum e)
        {
            string stringValue = e.ToString();
            System.Type type = e.GetType();
            FieldInfo fi = type.GetField(stringValue);
            if (Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) is DescriptionAttribute descriptionAttribute)
                return Int32.Parse(descriptionAttribute.Description);
            return 57;
        }
    }
}
