/*
 * Pages through point fragments. The first page shows the total points, and each entry of the
 * given dictionary gets one page after it, built by GetItem in enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V13.App;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Fragments;
namespace Zenbedex.Droid.Adapters
{
    class PointsAdapter : FragmentStatePagerAdapter
    {
        public Dictionary<string, int> movimenti;
        public FragmentManager fragmentManager;
        int points;
        public override int Count
        {
            get { return movimenti.Count; }
        }
        public PointsAdapter(FragmentManager fragmentManager, Dictionary<string, int> movimenti, int points) : base(fragmentManager)
        {
            // The total goes in first under "Punti totali", so Count is one more than the input.
            // If the input also has that key, Add throws.
            this.movimenti = new Dictionary<string, int>();
            this.movimenti.Add("Punti totali", points);
            for (int i = 0; i < movimenti.Count(); i++)
            {
                this.movimenti.Add(movimenti.ElementAt(i).Key, movimenti.ElementAt(i).Value);
            }
            this.fragmentManager = fragmentManager;
            this.points = points;
        }
        public override Fragment GetItem(int position)
        {
            // Each page receives its own value and key, plus the overall total.
            return PointsFragment.Init(movimenti.ElementAt(position).Value, movimenti.ElementAt(position).Key, points);
        }
    }
}
