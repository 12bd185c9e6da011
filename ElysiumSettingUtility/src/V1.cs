/*
 * Exposes V1 loading: each Load overload chains to the three-argument form, which asks LoadImpl
 * for type Elysium.SettingUtility.SettingUtility and returns null when the assembly file or type
 * is missing.
 */
using System;

namespace Elysium.SettingUtility {
    public static partial class V1 {
        public class ProductInfo : Common.IProductInfo {
            /// <summary>
            /// Defaults to empty rather than null.
            /// </summary>
            public string Company { get; set; } = String.Empty;
            public string Series { get; set; } = String.Empty;
        }

        public static ISettingUtility Load() {
            return Load(null, null);
        }

        public static ISettingUtility Load(string directory) {
            return Load(directory, null);
        }

        public static ISettingUtility Load(string directory, ProductInfo productInfo) {
            return new LoadImpl<ISettingUtility>("Elysium.SettingUtility.SettingUtility").Load(directory, productInfo);
        }
    }
}
