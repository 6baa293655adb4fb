using System.Globalization;
using Raltevio.ComponentBasedTree;
using Raltevio.Rise.ApplicationLayer.ExternalMenu;

namespace Raltevio.Processor.Hanwha.Default.DeviceMenus.MotionSettings
{
	/// <summary> 
	/// This class provides API to work with settings for motions in the output code for 
	/// Hanwha controller.
	/// 
	/// Provided that you have an external menu named "DM_HanwhaMotionSettings_M3JYH2V9" to manage  
	/// the settings for motion, you can use the API provided in this class.
	/// This class basically shares its params with the external menu.
	/// </summary>
	static internal class HanwhaMotionSettings
	{
		/// <summary>
		/// Caches the values returned by GetUserValueForProcessor.
		/// </summary>
		static readonly SmsValueCache Cache = new SmsValueCache();

		/// <summary>
		/// True when the motion settings menu is available for this node; the getters below read
		/// its parameters, so check this first.
		/// </summary>
		static internal bool IsLoaded(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuLoaded(
			"DM_HanwhaMotionSettings_M3JYH2V9", node);
		}

		static internal bool IsOverridden(CbtNode node)
		{
			return ExternalMenuManager.IsExternalMenuOverridden(
			"DM_HanwhaMotionSettings_M3JYH2V9", node);
		}

        /// <summary>
        /// Get the value of "Joint maximum velocity" and return it as double
        /// </summary>
        static internal double GetJointMaximumVelocity(CbtNode node, bool useCache = true)
        {
            // The cache key is the same id as the menu parameter, so the setters write to the
            // entry this getter reads.
            string cacheName = "{2510BE96-7C5E-4098-8F41-DFF30067B9BA}";
            if (useCache)
            {
                object value = Cache.GetValueFromCache(cacheName, node);
                // A null result means nothing is cached for this node yet; only then is the menu
                // value read and parsed.
                if (value != null)
                    return (double)value;
            }
            // Parsing uses the invariant culture and throws if the stored text is empty or not a
            // number.
            var userValue = double.Parse(
				ExternalMenuManager.GetUserValueForProcessor("{2510BE96-7C5E-4098-8F41-DFF30067B9BA}", node), CultureInfo.InvariantCulture);
            if (useCache)
                Cache.SetValueInCache(cacheName, node, userValue);
            return userValue;
        }
		/// <summary>
		/// The menu value is written before the cache, so a failed write leaves the cache
		/// unchanged.
		/// </summary>
		static internal void SetJointMaximumVelocity(CbtNode node, double value, bool useCache = true)
		{
			// ToString uses the invariant culture, matching the invariant-culture parse in the
			// getter.
			ExternalMenuManager.SetUserValueForProcessor(node, 
				"{2510BE96-7C5E-4098-8F41-DFF30067B9BA}",  value.ToString(CultureInfo.InvariantCulture));
			// With useCache false, a value cached earlier stays stale; call ClearCache or read
			// with useCache false.
			if (useCache) 
				Cache.SetValueInCache(
					"{2510BE96-7C5E-4098-8F41-DFF30067B9BA}", node, value);
		}

        /// <summary>
        /// Get the value of "Joint maximum acceleration" and return it as double
        /// </summary>
        static internal double GetJointMaximumAcceleration(CbtNode node, bool useCache = true)
        {
            string cacheName = "{C12EB14C-BF90-4218-B665-5173BEE027BE}";
            if (useCache)
            {
                object value = Cache.GetValueFromCache(cacheName, node);
                if (value != null)
                    return (double)value;
            }
            var userValue = double.Parse(
				ExternalMenuManager.GetUserValueForProcessor("{C12EB14C-BF90-4218-B665-5173BEE027BE}", node), CultureInfo.InvariantCulture);
            if (useCache)
                Cache.SetValueInCache(cacheName, node, userValue);
            return userValue;
        }
		static internal void SetJointMaximumAcceleration(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, 
				"{C12EB14C-BF90-4218-B665-5173BEE027BE}",  value.ToString(CultureInfo.InvariantCulture));
			if (useCache) 
				Cache.SetValueInCache(
					"{C12EB14C-BF90-4218-B665-5173BEE027BE}", node, value);
		}

        /// <summary>
        /// Get the value of "Linear,Arc maximum acceleration" and return it as double
        /// </summary>
        static internal double GetLinearArcMaximumAcceleration(CbtNode node, bool useCache = true)
        {
            string cacheName = "{512D9A52-B62F-4CA9-9537-E798F3F84C21}";
            if (useCache)
            {
                object value = Cache.GetValueFromCache(cacheName, node);
                if (value != null)
                    return (double)value;
            }
            var userValue = double.Parse(
				ExternalMenuManager.GetUserValueForProcessor("{512D9A52-B62F-4CA9-9537-E798F3F84C21}", node), CultureInfo.InvariantCulture);
            if (useCache)
                Cache.SetValueInCache(cacheName, node, userValue);
            return userValue;
        }
		static internal void SetLinearArcMaximumAcceleration(CbtNode node, double value, bool useCache = true)
		{
			ExternalMenuManager.SetUserValueForProcessor(node, 
				"{512D9A52-B62F-4CA9-9537-E798F3F84C21}",  value.ToString(CultureInfo.InvariantCulture));
			if (useCache) 
				Cache.SetValueInCache(
					"{512D9A52-B62F-4CA9-9537-E798F3F84C21}", node, value);
		}

        /// <summary>
        /// Drops cached values for all nodes so later reads go back to the menu.
        /// </summary>
        static internal void ClearCache()
		{
			Cache.Clear();
		}
	}
}
