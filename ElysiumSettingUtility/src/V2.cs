/*
 * Exposes V2 loading, which mirrors V1 but loads type Elysium.SettingUtility.SettingUtilityV2 and
 * returns V2.ISettingUtility, or null when the assembly file or type is missing.
 */
namespace Elysium.SettingUtility {
    public static partial class V2 {
        /// <summary>
        /// Adds no members to V1.ProductInfo, but V2.Load accepts only this type.
        /// </summary>
        public class ProductInfo : V1.ProductInfo { }

        public class ScenarioInfo {
            public string Label { get; set; }
            public string Path { get; set; }
        }

        public static ISettingUtility Load() {
            return Load(null);
        }

        public static ISettingUtility Load(string directory) {
            return Load(directory, null);
        }

        public static ISettingUtility Load(string directory, ProductInfo productInfo) {
            return new LoadImpl<ISettingUtility>("Elysium.SettingUtility.SettingUtilityV2").Load(directory, productInfo);
        }
    }
}
