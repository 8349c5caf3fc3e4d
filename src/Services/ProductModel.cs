/*
 * Holds one product entry read from JSON, with a per-language text table and a base64 thumbnail.
 * DisplayName and Description are not filled from that table here; another class copies the chosen
 * language's entry into them, and each setter raises PropertyChanged so bound views refresh.
 * ThumbBitmapSource turns the stored base64 text into an image on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;

using Newtonsoft.Json;

namespace AudioSeparation.Desktop.Services {
    public class ProductModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("FieldName")]
        public string FieldName { get; set; }
        [JsonProperty("ProductHyperLink")]
        public string ProductHyperLink { get; set; }

        #region MultiLanguage
        public string DisplayName {
            get => _displayName;
            set {
                _displayName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName)));
			}
        }
        private string _displayName;

        public string Description {
            get => _description;
            set {
                _description = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Description)));
            }
        }
        private string _description;

        /// <summary>
        /// Keyed by the same region-code string the settings service exposes as Language; a product
        /// without a key for the current code keeps whatever text it last had.
        /// </summary>
        [JsonProperty("MultiLanguageDictionary")]
        public Dictionary<string, ProductInformationModel> MultiLanguageDictionary { get; set; }
        #endregion

        #region UI
        [JsonProperty("ThumbBase64")]
        public string ThumbBase64 { get; set; }

        /// <summary>
        /// Decodes a new BitmapImage on every read rather than caching one; empty or whitespace
        /// text gives null, and text that is not valid base64 makes Convert throw FormatException.
        /// </summary>
        public BitmapSource ThumbBitmapSource {
            get {
                if(string.IsNullOrWhiteSpace(ThumbBase64)) {
                    return null;
                }
                var bytes = Convert.FromBase64String(ThumbBase64);
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = new MemoryStream(bytes);
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }
        #endregion
    }

    /// <summary>
    /// One language's text for a product, copied into ProductModel's DisplayName and Description
    /// when that language is chosen.
    /// </summary>
    public class ProductInformationModel {
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
    }
}
