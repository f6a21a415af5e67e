/*
 * Turns an assembly version into a build time: Build counts days from a fixed base and Revision
 * counts two-second steps, so Revision 900 adds 30 minutes.
 */
using System;
using System.IO;
using System.Reflection;

namespace DatabaseAssessmentTool.Extensions
{
	public static class AssemblyExtensions
	{
		public static DateTime GetBuildDate(this Assembly asm)
		{
			Version v = asm.GetName().Version;
			DateTime dt = new DateTime(2000, 1, 1).AddDays(v.Build).AddSeconds(v.Revision * 2);
			if (System.TimeZone.IsDaylightSavingTime(dt, System.TimeZone.CurrentTimeZone.GetDaylightChanges(dt.Year)))
				dt = dt.AddHours(1);

			// A version that fails these checks falls back to the file's last write time, or to
			// MaxValue if reading that time throws.
			if (dt > DateTime.Now || v.Build < 730 || v.Revision == 0)
			{
				try
				{ dt = System.IO.File.GetLastWriteTime(asm.Location); }
				catch (Exception) { dt = DateTime.MaxValue; }
			}

			return dt;
		}
	}
}
