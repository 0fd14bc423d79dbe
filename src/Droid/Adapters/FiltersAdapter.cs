/*
 * Turns the filter options into a flat list of rows and keeps one shared Filter object in step
 * with the taps. BuildRows flattens categories, regions, sort orders and the promo flag into rows
 * tagged by group. IsSelected reads the Filter to decide each row's status image. OnStatusClick
 * writes the Filter, then rebuilds and rebinds the whole list, because a region change adds or
 * removes province rows and so moves positions.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Zenbedex.Droid.Holders;

namespace Zenbedex.Droid.Adapters
{
    /// <summary>
    /// The filter choices as FiltersHolder rows: categories, regions, then the chosen region's
    /// provinces, the sort orders and "Solo promo". A tap on a row's status image selects it (one
    /// per group) or, when already selected, clears it. The choices are written to the Filter.
    /// </summary>
    public class FiltersAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Group tags for rows; IsSelected and OnStatusClick switch on them, and anything not
        /// matched falls to the promo branch.
        /// </summary>
        const int CategoryGroup = 0, RegionGroup = 1, ProvinceGroup = 2, SortGroup = 3, PromoGroup = 4;

        /// <summary>
        /// Value holds the option's id as a string, which IsSelected compares with the Filter's
        /// current value in string form.
        /// </summary>
        class FilterRow
        {
            public int Group;
            public string Name;
            public string Value;
        }

        /// <summary>
        /// Each entry becomes one sort row whose Value is the enum's integer, parsed back in
        /// OnStatusClick.
        /// </summary>
        static readonly Dictionary<SortType, string> SortNames = new Dictionary<SortType, string>
        {
            { SortType.NOSORT, "Nessuno" },
            { SortType.DATE, "Meno recenti" },
            { SortType.DATEDESC, "Più recenti" },
            { SortType.PRICE, "Prezzo crescente" },
            { SortType.PRICEDESC, "Prezzo decrescente" },
            { SortType.DISTANCE, "Distanza" }
        };

        List<Category> categories;
        List<Region> regions;
        Filter filter;
        List<FilterRow> rows = new List<FilterRow>();

        public FiltersAdapter(List<Category> categories, List<Region> regions, Filter filter)
        {
            this.categories = categories;
            this.regions = regions;
            this.filter = filter;
            BuildRows();
        }

        /// <summary>
        /// Province rows follow their region directly and appear only under the selected region.
        /// Example: with regions A and B and B selected, the order is categories, A, B, B's
        /// provinces, then the sort rows and the promo row.
        /// </summary>
        void BuildRows()
        {
            rows.Clear();
            foreach (var c in categories)
                rows.Add(new FilterRow { Group = CategoryGroup, Name = "Categoria: " + c.Description, Value = c.Id.ToString() });
            foreach (var r in regions)
            {
                // A null region description is shown as empty text.
                rows.Add(new FilterRow { Group = RegionGroup, Name = "Regione: " + (r.Description ?? "").Trim(), Value = r.IdRegion });
                if (filter.Region != null && r.IdRegion == filter.Region && r.ListOfProvinces != null)
                {
                    foreach (var p in r.ListOfProvinces)
                        rows.Add(new FilterRow { Group = ProvinceGroup, Name = "Provincia: " + p.Description, Value = p.Code });
                }
            }
            foreach (var s in SortNames)
                rows.Add(new FilterRow { Group = SortGroup, Name = "Ordina: " + s.Value, Value = ((int)s.Key).ToString() });
            rows.Add(new FilterRow { Group = PromoGroup, Name = "Solo promo" });
        }

        bool IsSelected(FilterRow row)
        {
            switch (row.Group)
            {
                case CategoryGroup: return filter.Category.ToString() == row.Value;
                case RegionGroup: return filter.Region != null && filter.Region == row.Value;
                case ProvinceGroup: return filter.Province != null && filter.Province == row.Value;
                case SortGroup: return ((int)filter.Order).ToString() == row.Value;
                default: return filter.isPromo;
            }
        }

        void OnStatusClick(int position, View view)
        {
            var row = rows[position];
            // A tap flips the row's state: an unselected row becomes the group's only choice, and
            // a selected one is cleared.
            bool select = !IsSelected(row);
            switch (row.Group)
            {
                case CategoryGroup:
                    // A cleared category is stored as 0.
                    filter.Category = select ? int.Parse(row.Value) : 0;
                    break;
                case RegionGroup:
                    filter.Region = select ? row.Value : null;
                    // Any region tap clears the province, so a province from a different region
                    // never stays selected.
                    filter.Province = null;
                    break;
                case ProvinceGroup:
                    filter.Province = select ? row.Value : null;
                    break;
                case SortGroup:
                    filter.Order = select ? (SortType)int.Parse(row.Value) : SortType.NOSORT;
                    break;
                default:
                    filter.isPromo = select;
                    break;
            }
            // Rows are rebuilt from the new Filter because province rows may have appeared or
            // gone; NotifyDataSetChanged then rebinds every row.
            BuildRows();
            NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_filter, parent, false);
            return new FiltersHolder(itemView, OnStatusClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as FiltersHolder;
            vh.txtName.Text = rows[position].Name;
            // The image is set on each bind, so only the Filter decides the status and recycled
            // rows never keep an old state.
            vh.imgStatus.SetImageResource(IsSelected(rows[position]) ? Resource.Drawable.rounded_circle_dot_active : Resource.Drawable.rounded_circle_dot_inactive);
        }

        public override int ItemCount
        {
            get { return rows.Count; }
        }
    }
}
