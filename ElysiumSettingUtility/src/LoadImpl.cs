using System;
using System.IO;
using System.Reflection;

namespace Elysium.SettingUtility {
    internal class LoadImpl<Type> where Type : class {
        string _typeName;

        public string TypeName {
            get { return _typeName; }
        }

        public LoadImpl(string typeName) {
            _typeName = typeName;
        }

        public Type Load(string directory, Common.IProductInfo productInfo) {
            var filePath = Path.Combine(String.IsNullOrEmpty(directory) ? PathResolver.Directory : directory, Loader.DllFileName);
            if (!File.Exists(filePath)) {
                return null;
            }

            var type = Assembly.LoadFrom(filePath).GetType(TypeName);
            var args = new object[] { productInfo };
            try {
                return (Type)Activator.CreateInstance(type, args);
            } catch {
                return null;
            }
        }
    }
}
