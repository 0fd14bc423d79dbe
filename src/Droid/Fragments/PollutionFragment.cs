/*
 * Shows the environmental figures. The two fixed texts come from ConfigurationHelper at once,
 * while PollutionModel.Get runs on a pool thread and its result is written on the UI thread, one
 * labelled line per figure. Every figure goes through SetFigure and the static Italian
 * NumberFormatInfo.
 */
using System;
using System.Globalization;
using System.Threading;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

namespace Zenbedex.Droid.Fragments
{
	/// <summary>
	/// "Impatto ambientale": the eight figures the server sums from the user's transactions.
	/// </summary>
	public class PollutionFragment : Android.App.Fragment
	{
		// Italian figures: decimal comma, whatever the device's culture.
		static readonly NumberFormatInfo italian = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_pollution, container, false);
			view.FindViewById<TextView>(Resource.Id.txtTitleEco).Text = ConfigurationHelper.TitleEco;
			view.FindViewById<TextView>(Resource.Id.txtEndEco).Text = ConfigurationHelper.EndEco;

			var activity = Activity;
			ThreadPool.QueueUserWorkItem(o =>
			{
				var pollution = PollutionModel.Get(ShowError);
				activity.RunOnUiThread(() =>
				{
					SetFigure(view, Resource.Id.txtClimateChange, "Cambiamento climatico", pollution.ClimateChange);
					SetFigure(view, Resource.Id.txtResources, "Risorse", pollution.Resources);
					SetFigure(view, Resource.Id.txtHumanHealth, "Salute umana", pollution.HumanHealth);
					SetFigure(view, Resource.Id.txtEcosystemDamageReduction, "Riduzione danneggiamento ecosistemi", pollution.EcosystemDamageReduction);
					SetFigure(view, Resource.Id.txtAcidification, "Acidificazione", pollution.Acidification);
					SetFigure(view, Resource.Id.txtMarineEutrophication, "Eutrofizzazione marina", pollution.MarineEutrophication);
					SetFigure(view, Resource.Id.txtMineralFossilResourceDepletion, "Esaurimento risorse minerali e fossili", pollution.MineralFossilResourceDepletion);
					SetFigure(view, Resource.Id.txtParticulateMatter, "Particolato", pollution.ParticulateMatter);
				});
			});

			return view;
		}

		// A figure that two decimals would show as zero keeps its significant digits (0,00024).
		void SetFigure(View view, int id, string label, decimal value)
		{
			// Worked cases: 1234.5 prints "1.234,50" with N2, and 0.00024 rounds to 0 at two
			// places, so the custom pattern prints "0,00024". An exact 0 still takes N2 and prints
			// "0,00". The 28 optional digits match decimal's largest scale, so the pattern drops
			// no significant digit.
			string format = value != 0 && Math.Round(value, 2) == 0 ? "0.############################" : "N2";
			view.FindViewById<TextView>(id).Text = label + ": " + value.ToString(format, italian);
		}

		void ShowError(string message)
		{
			var activity = Activity;
			activity?.RunOnUiThread(() => Snackbar.Make(View, message, Snackbar.LengthLong).Show());
		}
	}
}
