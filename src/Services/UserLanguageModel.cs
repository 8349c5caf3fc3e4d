using System;

namespace AudioSeparation.Desktop.Services {
    /// <summary>
    /// The interface languages, each with the name shown in the list and the region code of its
    /// language dictionary.
    /// </summary>
    public enum UserLanguageEnum {
        [UserLanguage("简体中文", "zh-CN")]
        ChineseSimplified,
        [UserLanguage("English", "en-US")]
        English,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class UserLanguageAttribute : Attribute {
        public UserLanguageAttribute(string displayName, string regionCode) {
            DisplayName = displayName;
            RegionCode = regionCode;
        }

        public string DisplayName { get; }
        public string RegionCode { get; }
    }

    public class UserLanguageModel : IComparable<UserLanguageModel> {
        public int Val { get; set; }
        public string FieldName { get; set; }
        public string DisplayName { get; set; }
        public string RegionCode { get; set; }

        public int CompareTo(UserLanguageModel other) => Val.CompareTo(other.Val);
    }
}
