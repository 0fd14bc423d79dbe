/*
 * A region persisted in Realm, with its provinces held in a Realm list. Clone builds a new Region
 * object and copies each province into ListOfProvinces, which is marked Ignored and so is not
 * stored. Callers of a clone must therefore read ListOfProvinces, because the cloned object's
 * Provinces is not filled.
 */
using Newtonsoft.Json;
using Realms;
using System;
using System.Collections.Generic;

namespace Zenbedex
{
    [Preserve(AllMembers = true)]
    public class Region : RealmObject, ICloneable
    {
        #region Properties

        [JsonProperty("idNation")]
        public string IdNation { get; set; }

        [JsonProperty("IdRegion")]
        public string IdRegion { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Getter-only, as Realm requires for to-many lists; Realm supplies the list.
        /// </summary>
        [JsonProperty("Provinces")]
        public IList<Province> Provinces { get; }

        /// <summary>
        /// Not persisted; filled only by Clone.
        /// </summary>
        [Ignored]
        public List<Province> ListOfProvinces { get; set; }

        #endregion

        public object Clone()
        {
            List<Province> ListOfProvinces = new List<Province>();

            // Fails with an exception if Provinces is null.
            foreach (var item in Provinces)
                ListOfProvinces.Add(item.Clone() as Province);

            return new Region
            {
                IdNation = IdNation,
                IdRegion = IdRegion,
                ListOfProvinces = ListOfProvinces,
                Description = Description
            };
        }
    }
}
