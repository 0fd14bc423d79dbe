using System;
using Newtonsoft.Json;
using Realms;

namespace Zenbedex
{
    public class Category : RealmObject, ICloneable
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Returns an unmanaged copy of Id and Description only, usable apart from the realm that
        /// holds the stored object.
        /// </summary>
        public object Clone()
        {
          return new Category() { Description = this.Description, Id = this.Id };
        }
    }
}
