/*
 * Declares the product identity contract passed to loaded setting utilities.
 */
namespace Elysium.SettingUtility {
    internal static class Common {
        public interface IProductInfo {
            string Company { get; }
            string Series { get; }
        }
    }
}
