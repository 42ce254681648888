namespace VideoDownloader.Model {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str, или заново постройте ваш проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ModelResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ModelResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VideoDownloader.Model.ModelResources", typeof(ModelResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _1080 {
            get {
                object obj = ResourceManager.GetObject("_1080", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _144 {
            get {
                object obj = ResourceManager.GetObject("_144", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _1440 {
            get {
                object obj = ResourceManager.GetObject("_1440", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _180 {
            get {
                object obj = ResourceManager.GetObject("_180", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _240 {
            get {
                object obj = ResourceManager.GetObject("_240", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _360 {
            get {
                object obj = ResourceManager.GetObject("_360", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _480 {
            get {
                object obj = ResourceManager.GetObject("_480", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _4k {
            get {
                object obj = ResourceManager.GetObject("_4k", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap _720 {
            get {
                object obj = ResourceManager.GetObject("_720", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку с именем временной папки загрузчика.
        /// </summary>
        internal static string DownloaderTempFolderName {
            get {
                return ResourceManager.GetString("DownloaderTempFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap noImage {
            get {
                object obj = ResourceManager.GetObject("noImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет ресурс изображения, локализованного для культуры по умолчанию.
        /// </summary>
        internal static System.Drawing.Bitmap preview_blue {
            get {
                object obj = ResourceManager.GetObject("preview_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
