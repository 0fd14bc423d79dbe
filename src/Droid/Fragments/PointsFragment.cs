/*
 * Builds one page of the points pager. Init packs the value, the label and the total into the
 * fragment's Arguments, and OnCreateView reads them back to fill a PointsHolder's text and
 * progress bar.
 */
using Android.App;
using Android.OS;
using Android.Views;

namespace Zenbedex.Droid.Fragments
{
    /// <summary>
    /// One page of the points pager: a label with its points and their progress against the card's
    /// total.
    /// </summary>
    public class PointsFragment : Fragment
    {
        /// <summary>
        /// The values travel in Arguments rather than in fields, so the system can rebuild the
        /// fragment with them.
        /// </summary>
        public static PointsFragment Init(int value, string key, int points)
        {
            var args = new Bundle();
            args.PutInt("value", value);
            args.PutString("key", key);
            args.PutInt("points", points);
            return new PointsFragment { Arguments = args };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_points, container, false);
            var holder = new Holders.PointsHolder(view);

            int value = Arguments.GetInt("value");
            int points = Arguments.GetInt("points");
            holder.txtPoints.Text = Arguments.GetString("key") + ": " + value;
            // Max is set before Progress because ProgressBar clamps Progress to the current Max.
            // With points 200 and value 150, the reverse order would leave the bar at 100.
            holder.progressPoints.Max = points;
            holder.progressPoints.Progress = value;

            return view;
        }
    }
}
