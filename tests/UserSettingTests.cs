/*
 * Tests UserSetting's registry storage, where install data sits under the machine key and user
 * choices under the current-user key at the same path. The constructor and Dispose both delete
 * both subtrees, so each test starts and ends with no keys. Tests write keys directly to set up
 * install-directory and version cases before constructing or loading a UserSetting.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using Xunit;

namespace BrariRio.Tests
{
	/// <summary>Settings jobs through Mono's registry; each test removes the keys it writes.</summary>
	public class UserSettingTests : IDisposable
	{
		private const string _RegRoot = "Software\\ZennoNia\\BrariRio";

		public UserSettingTests()
		{
			Dispose();
		}

		public void Dispose()
		{
			// Passing false stops DeleteSubKeyTree from throwing when the subtree is absent, which
			// is the usual case before a test.
			Registry.LocalMachine.DeleteSubKeyTree(_RegRoot, false);
			Registry.CurrentUser.DeleteSubKeyTree(_RegRoot, false);
		}

		private static void WriteMachineKey(string version)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(_RegRoot))
			{
				key.SetValue("InstallDirectory", "/opt/brari");
				key.SetValue("Version", version);
			}
		}

		private static void WriteUserVersion(string version)
		{
			// The user key exists only after a Save, so callers must save first or OpenSubKey
			// returns null.
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_RegRoot, true))
			{
				key.SetValue("Version", version);
			}
		}

		[Fact]
		public void ConstructorReadsInstallDataFromMachineKey()
		{
			UserSetting none = new UserSetting();
			Assert.Equal("", none.InstallDirectory);
			Assert.Equal("1.0.0", none.Version);

			WriteMachineKey("2.1.0");
			UserSetting setting = new UserSetting();
			Assert.Equal("/opt/brari", setting.InstallDirectory);
			Assert.Equal("2.1.0", setting.Version);
		}

		[Fact]
		public void SaveThenLoadGivesBackEveryValue()
		{
			DateTime now = DateTime.Now;
			// The time is cut to whole seconds with Local kind, so the round-trip comparison does
			// not depend on sub-second ticks.
			DateTime last = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Local);
			UserSetting saved = new UserSetting();
			saved.Position = new Point(300, 400);
			saved.Category = Category.World;
			saved.SortKind = SortKind.Ranking;
			saved.UpdateInterval = TimeSpan.FromMinutes(90);
			saved.TransmissionInterval = TimeSpan.FromSeconds(45);
			saved.NotifyNews = false;
			saved.Activated = false;
			saved.LastCheckUpdate = last;
			saved.Save();

			UserSetting loaded = new UserSetting();
			loaded.Load();
			Assert.Equal(new Point(300, 400), loaded.Position);
			Assert.Equal(Category.World, loaded.Category);
			Assert.Equal(SortKind.Ranking, loaded.SortKind);
			Assert.Equal(TimeSpan.FromMinutes(90), loaded.UpdateInterval);
			Assert.Equal(TimeSpan.FromSeconds(45), loaded.TransmissionInterval);
			Assert.False(loaded.NotifyNews);
			Assert.False(loaded.Activated);
			Assert.Equal(last, loaded.LastCheckUpdate);

			// A setting whose LastCheckUpdate was never set saves and then loads back as
			// DateTime.MinValue.
			new UserSetting().Save();
			UserSetting never = new UserSetting();
			never.Load();
			Assert.Equal(DateTime.MinValue, never.LastCheckUpdate);
		}

		[Fact]
		public void LoadKeepsGreaterVersionAndDefaultForZeroInterval()
		{
			WriteMachineKey("1.5.0");
			UserSetting saved = new UserSetting();
			saved.UpdateInterval = TimeSpan.Zero;
			saved.Save();
			WriteUserVersion("1.4.0");
			UserSetting older = new UserSetting();
			older.Load();
			// The machine version 1.5.0 wins over the user's 1.4.0, and a saved zero interval
			// loads as the one-hour default.
			Assert.Equal("1.5.0", older.Version);
			Assert.Equal(TimeSpan.FromHours(1), older.UpdateInterval);

			WriteUserVersion("1.10.0");
			UserSetting newer = new UserSetting();
			newer.Load();
			// 1.10.0 wins over 1.5.0, so versions compare part by part as numbers, not as strings.
			Assert.Equal("1.10.0", newer.Version);
		}
	}
}
