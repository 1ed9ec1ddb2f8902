/*
 * Resolves brands from the presentation configuration section and loads them lazily into a
 * case-insensitive name map. Every public member calls Initialize first, which builds the map
 * under a lock once per instance, until Deinitialize clears the flag. The default brand is kept in
 * its own field and in the map. Each other configured brand is merged with the default brand so it
 * inherits any values it leaves unset. Current returns the default brand, so looking a brand up by
 * name is the only way to reach another configured brand.
 */
using System;
using System.Collections.Generic;
using CommerceServerContrib.CrossTier;
using CommerceServerContrib.CrossTier.Configuration;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Manages brand resolution from the configuration files.
    /// </summary>
    public class BrandProvider : IBrandProvider
    {
        /// <summary>
        /// Gets the currently active brand for this request.
        /// </summary>
        public virtual Brand Current
        {
            get
            {
                // Make sure the configuration is loaded.
                Initialize();
                // No per-request selection happens in this class: the active brand is the
                // configured default brand.
                return GetDefaultBrand();
            }
        }

        /// <summary>
        /// Gets the default brand. This brand cannot be changed by a promotion.
        /// </summary>
        public virtual Brand GetDefaultBrand()
        {
            // Make sure the configuration is loaded.
            Initialize();
            return _defaultBrand;
        }

        /// <summary>
        /// Gets the brand by looking up the provided brand name in the configuration. Returns null
        /// if the brand name is not found.
        /// </summary>
        public virtual Brand GetBrandByName(string brandName)
        {
            // Make sure the configuration is loaded.
            Initialize();

            Brand brand = null;
            // TryGetValue leaves brand null on a miss, which gives the documented null result.
            // Lookup ignores case, so "shop" finds "Shop". A null brandName makes the dictionary
            // throw ArgumentNullException.
            _brandNameToBrand.TryGetValue(brandName, out brand);

            return brand;
        }

        /// <summary>
        /// Gets a list of all configured brands.
        /// </summary>
        public virtual List<Brand> GetAllBrands()
        {
            // Make sure the configuration is loaded.
            Initialize();

            // A new list is built on each call, so callers can change it without altering the
            // cached map. The default brand is included because it is stored in the map too.
            return new List<Brand>(_brandNameToBrand.Values);
        }

        /// <summary>
        /// Initializes the brand configuration context.
        /// </summary>
        protected virtual void Initialize()
        {
            // Double-checked locking: the unlocked test keeps calls lock-free once loading is
            // done, and the recheck inside the lock stops a second waiting thread from rebuilding
            // the map.
            if (!_initialized)
            {
                // Lock to prevent multi-thread initialization.
                lock (_syncRoot)
                {
                    // Recheck to prevent second thread initialization.
                    if (_initialized)
                    {
                        return;
                    }

                    // Load the brands.
                    _brandNameToBrand = new Dictionary<string, Brand>(StringComparer.OrdinalIgnoreCase);
                    PresentationConfigurationSection presentation = CommerceLiveConfiguration.Presentation;
                    // With no presentation section on the first load, the provider is marked
                    // initialized with an empty map and a null default brand. Current then returns
                    // null and GetBrandByName finds nothing.
                    if (presentation == null)
                    {
                        _initialized = true;
                        return;
                    }

                    // Load the default brand.
                    _defaultBrand = new Brand(presentation.DefaultBrand);
                    _brandNameToBrand[_defaultBrand.Name] = _defaultBrand;

                    // Load the brands.
                    if (presentation.Brands == null)
                    {
                        _initialized = true;
                        return;
                    }

                    foreach (BrandElement item in presentation.Brands)
                    {
                        if (item == null)
                        {
                            continue;
                        }

                        // Create a brand context from the configuration information, and copy the
                        // unset values from the context provided.
                        Brand context = new Brand(item);
                        // The merge fills the values this brand element leaves unset from the
                        // default brand. It relies on _defaultBrand having been built above,
                        // before the loop.
                        context.MergeWith(_defaultBrand);

                        // Indexer assignment lets a later brand with the same name, compared
                        // case-insensitively, replace an earlier entry, including the default
                        // brand's entry, while _defaultBrand still holds the original.
                        _brandNameToBrand[context.Name] = context;
                    }

                    _initialized = true;
                }
            }
        }

        /// <summary>
        /// Deinitializes the configuration context. (Useful for unit tests).
        /// </summary>
        protected virtual void Deinitialize()
        {
            // Only the flag is reset; the next call to any public member rebuilds the map from the
            // current configuration.
            _initialized = false;
        }

        /// <summary>
        /// Syncronization object used to lock around os instance creation.
        /// </summary>
        private object _syncRoot = new object();

        /// <summary>
        /// Indicates whether or not the instance has been initialized.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// The default brand.
        /// </summary>
        private Brand _defaultBrand = null;

        /// <summary>
        /// Map of brands loaded by brand name.
        /// </summary>
        private Dictionary<string, Brand> _brandNameToBrand = null;
    }
}
