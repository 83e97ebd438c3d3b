/*
 * Generic field wrapper whose Value is assigned through Prism's SetProperty, which raises
 * PropertyChanged only when the value actually changes.
 */
using Newtonsoft.Json;
using Prism.Mvvm;

namespace TrackIT.Models
{
    public class BaseFieldClass<T> : BindableBase
    {
        public string DisplayName { get; set; }

        /// <summary>
        /// JsonProperty brings this private field into Json.NET under the name feildValue. Filling
        /// it that way writes the field directly and skips change notification.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        private T feildValue;

        public T Value
        {
            get
            {
                return feildValue;
            }
            set
            {
                SetProperty(ref feildValue, value);
            }
        }

    }
}
