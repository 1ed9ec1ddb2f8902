namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;

    /// <summary> Brand Provider defines the interface for brand related methods </summary>
    public interface IBrandProvider
    {
        /// <summary> Current brand as of request </summary>
        Brand Current { get; }

        /// <summary> Gets the default brand </summary>
        /// <returns>Default Brand type</returns>
        Brand GetDefaultBrand();

        /// <summary> Gets the brand based off the name of brand </summary>
        /// <returns> Brand by name.</returns>
        Brand GetBrandByName(string brandName);

        /// <summary> Gets all brands defined in web.config </summary>
        /// <returns>List of Brands</returns>
        List<Brand> GetAllBrands();
    }
}
