/*
 * Loads and prints the saved settings, then for each command-line URL fetches a news list, prints
 * its items and what Diff reports against the last fetched list, and finally saves the current
 * time as LastCheckUpdate.
 */
using System;
using System.Collections.Generic;

namespace BrariRio.Example
{
	/// <summary>
	/// Prints the saved settings, fetches each news URL given on the command line with what is new
	/// against the one before it, then saves the time of this check.
	/// </summary>
	internal static class Program
	{
		private static void Main(string[] args)
		{
			UserSetting setting = new UserSetting();
			setting.Load();
			Console.WriteLine("InstallDirectory: " + setting.InstallDirectory);
			Console.WriteLine("Version: " + setting.Version);
			Console.WriteLine("Category: " + setting.Category);
			Console.WriteLine("SortKind: " + setting.SortKind);
			Console.WriteLine("Position: " + setting.Position);
			Console.WriteLine("NotifyNews: " + setting.NotifyNews);
			Console.WriteLine("Activated: " + setting.Activated);
			Console.WriteLine("UpdateInterval: " + setting.UpdateInterval);
			Console.WriteLine("TransmissionInterval: " + setting.TransmissionInterval);
			Console.WriteLine("LastCheckUpdate: " + setting.LastCheckUpdate);

			// Starts empty, so the first fetched URL is diffed against no items.
			IList<LiteNewsItem> previous = new List<LiteNewsItem>();
			foreach (string url in args)
			{
				LiteNewsList list = new LiteNewsList();
				Uri uri;
				// Short-circuits, so Request runs only for a valid absolute URI; a relative string
				// counts as not fetched.
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !list.Request(uri))
				{
					Console.WriteLine("Could not fetch " + url);
					continue;
				}
				Console.WriteLine();
				Console.WriteLine(url);
				foreach (LiteNewsItem item in list.Items)
				{
					Console.WriteLine("  " + item.Title + "  " + item.Link);
				}
				Console.WriteLine("New:");
				foreach (LiteNewsItem item in list.Diff(previous))
				{
					Console.WriteLine("  " + item.Title);
				}
				// Only reached on success, so after a failed URL the next list is compared with
				// the last one fetched.
				previous = list.Items;
			}

			// Runs even when every URL failed or none was given.
			setting.LastCheckUpdate = DateTime.Now;
			setting.Save();
		}
	}
}
