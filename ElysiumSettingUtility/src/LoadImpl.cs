/*
 * Loads a caller-named type from the setting utility assembly and constructs it as TInterface,
 * passing product information to its constructor.
 */
using System;
using System.IO;
using System.Reflection;

namespace Elysium.SettingUtility {
    internal class LoadImpl<TInterface> where TInterface : class {
        string _typeName;

        public string TypeName {
            get { return _typeName; }
        }

        public LoadImpl(string typeName) {
            _typeName = typeName;
        }

        public TInterface Load(string directory, Common.IProductInfo productInfo) {
            // Null or empty directory falls back to PathResolver.Directory.
            var filePath = Path.Combine(String.IsNullOrEmpty(directory) ? PathResolver.Directory : directory, Loader.DllFileName);
            if (!File.Exists(filePath)) {
                return null;
            }

            var type = Assembly.LoadFrom(filePath).GetType(TypeName);
            try {
                // Missing type, constructor failure or failed cast all end here as null.
                return (TInterface)Activator.CreateInstance(type, new object[] { productInfo });
            } catch {
                return null;
            }
        }
    }
}
