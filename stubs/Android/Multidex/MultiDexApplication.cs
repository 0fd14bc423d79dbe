// Stand-in for Android.Support.Multidex.MultiDexApplication (support library): a plain Application.
using System;
using Android.Runtime;

namespace Android.Support.Multidex
{
    public class MultiDexApplication : Android.App.Application
    {
        public MultiDexApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
