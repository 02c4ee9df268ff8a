/*
 * Resolves the device locale into two cached cultures, one for translations and one for regional
 * formatting, and maps the translation culture to one of a fixed set of LCIDs. Subclasses supply
 * the raw locale identifier and the list of available cultures. Both properties first try the full
 * identifier, then fall back by their own rule, then to en-US. GetNavCompatibleLcid reads
 * TranslationCultureInfo, so calling it also fills that cache.
 */
using System;
using System.Globalization;
using System.Linq;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Localization
{
	public abstract class AbstractLocalizer : ILocalize
	{
		/// <summary>
		/// Positions in the identifier split on '-': for "nl-BE", index 0 is "nl" and index 1 is
		/// "BE".
		/// </summary>
		private const int LocaleLanguageIndex = 0;
		private const int LocaleRegionIndex = 1;
		private readonly LcidManager _lcidManager = new LcidManager();

		/// <summary>
		/// Filled on the first read of the matching property and kept for the life of the instance,
		/// so later locale changes are not picked up.
		/// </summary>
		private CultureInfo _cachedTranslationCultureInfo;
		private CultureInfo _cachedRegionCultureInfo;
		protected abstract string GetLocaleIdentifier();
		protected abstract CultureInfo[] GetAllCultures();

		/// <summary>
		/// The full locale identifier is tried first; the language-only culture is built only if
		/// that throws.
		/// </summary>
		public CultureInfo TranslationCultureInfo  => 
			_cachedTranslationCultureInfo ?? (_cachedTranslationCultureInfo= getSystemCultureInfoWithFallback(getCultureByLanguage));
		/// <summary>
		/// Same first attempt as TranslationCultureInfo, but the fallback is the first listed
		/// culture that shares the identifier's region.
		/// </summary>
		public CultureInfo RegionCultureInfo => 
			  _cachedRegionCultureInfo ?? (_cachedRegionCultureInfo= getSystemCultureInfoWithFallback(getCultureByRegion));

		private CultureInfo getCultureByLanguage()
		{
			return new CultureInfo(GetLocaleIdentifier().Split('-')[LocaleLanguageIndex]);
		}
		
		/// <summary>
		/// Maps any culture to one of ten supported LCIDs in three steps: exact match, then
		/// neutral-language fallback, then the language part of the culture name, defaulting to
		/// EN_US.
		/// </summary>
		public class LcidManager
		{
			private const int EN = 0x09;
			private const int EN_US = 0x0409;
			private const int EN_UK = 0x0809;
			
			private const int NL = 0x13;
			private const int NL_NL = 0x0413;
			private const int NL_BE = 0x0813;
			
			private const int FR = 0x0c;
			private const int FR_FR = 0x040c;
			private const int FR_BE = 0x080c;
			
			private const int IT = 0x10;
			private const int IT_IT = 0x0410;
			private const int IT_CH = 0x0810;
			
			private const int SV = 0x1d;
			private const int SV_SE = 0x041d;
			private const int SV_FI = 0x081d;
			
			private readonly int[] _navCompatibleLcids;
			private readonly System.Collections.Generic.Dictionary<int, int> _lcidFallbacks;
			
			public LcidManager()
			{
				_navCompatibleLcids = new[]
				{
					EN_US, EN_UK, // EN
					NL_NL, NL_BE, // NL
					FR_FR, FR_BE, // FR
					SV_SE, SV_FI, // SV
					IT_IT, IT_CH  // IT
				};
				
				_lcidFallbacks = new System.Collections.Generic.Dictionary<int, int>()
				{
					{EN, EN_US},
					{NL, NL_NL},
					{FR, FR_FR},
					{SV, SV_SE},
					{IT, IT_IT}
				};
			}

			/// <summary>
			/// Gets the static Lcid that we use for AL GetCaption compatible languages.
			/// This can also be done via dynamic calls: CultureInfo.GetCultureInfo(___).TextInfo.ANSICodePage
			/// Though this is currently not supported on all devices, so I chose to go for static definitions.
			/// Fallback if none of the values match, set to default english.
			/// </summary>
			public int GetNavCompatibleLcid(CultureInfo cultureInfo)
			{
				int lcid = cultureInfo.LCID;
				
				// Example: nl-BE has LCID NL_BE, which is listed, so it is returned unchanged.
				if (_navCompatibleLcids.Contains(lcid))
				{
					return lcid;
				}

				// Neutral cultures land here, e.g. "fr" has LCID FR and maps to FR_FR.
				if (_lcidFallbacks.ContainsKey(lcid))
				{
					return _lcidFallbacks[lcid];
				}
				
				try
				{
					// Reached by specific cultures outside the list, such as fr-CA: the name gives
					// "fr", so FR_FR is returned, while an unlisted language such as "de" gets
					// EN_US.
					var cultureName = cultureInfo.Name.Contains("-") ? cultureInfo.Name.Split('-')[0] : cultureInfo.Name;

					switch (cultureName.ToLower())
					{
						case "en":
							return EN_US;
						case "nl":
							return NL_NL;
						case "fr":
							return FR_FR;
						case "it":
							return IT_IT;
						case "sv":
							return SV_SE;
						default:
							return EN_US;
					}
				}
				catch
				{
					return EN_US;
				}
			}
		}

		private CultureInfo getCultureByRegion()
		{
			// First throws when no culture matches. getSystemCultureInfoWithFallback catches that,
			// as it also catches an identifier without a region part, and returns en-US.
			return GetAllCultures().First(
				cultureInfoFromList =>
				{
					var cultureInfoStringFromList = cultureInfoFromList.Name.Split('-');
					return cultureInfoStringFromList.Length > LocaleRegionIndex &&
					       regionPartMatches(cultureInfoStringFromList[LocaleRegionIndex]);
				});
		}

		private CultureInfo getSystemCultureInfoWithFallback(Func<CultureInfo> bestPossibleCultureOnException)
		{
			try
			{
				return new CultureInfo(GetLocaleIdentifier());
			}
			catch
			{
				try
				{
					return bestPossibleCultureOnException.Invoke();
				}
				catch
				{
					return new CultureInfo("en-US");
				}
			}
		}

		private bool regionPartMatches(string listedCultureRegion)
		{
			return string.Equals(listedCultureRegion, getLocaleRegionPart(), StringComparison.OrdinalIgnoreCase);
		}

		private string getLocaleRegionPart()
		{
			return GetLocaleIdentifier().Split('-')[LocaleRegionIndex];
		}
		
		public int GetNavCompatibleLcid() => _lcidManager.GetNavCompatibleLcid(TranslationCultureInfo);
	}
}
