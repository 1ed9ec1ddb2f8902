namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Enum containing names of categories </summary>
    public enum CommonPropertyCategories
    {
        /// <summary> CommerceLive category </summary>
        CommerceLive = 0,

        /// <summary> Advanced category for CS developers </summary>
        Advanced = 1,

        /// <summary> Default request paramater category </summary>
        RequestTemplateInformation,

        /// <summary> Appearance category </summary>
        AppearanceCS,

        /// <summary> Display related text </summary>
        DisplayText,

        /// <summary> Personalization in a dynamic business demo </summary>
        Personalization,

        /// <summary> Category for autocomplete values and user control </summary>
        AutoComplete,

        /// <summary> Category for tab control </summary>
        TabConnection
    }
}
