/*
 * Keeps the application's settings in memory and persists them in the registry under one relative
 * path. The constructor reads the install folder and version from the local machine hive. Load
 * then overlays per-user values from the current-user hive, and Save writes them back there. Times
 * are stored as whole seconds: intervals as durations, and the last update check as Unix time.
 * Save writes neither the install folder nor the version, so a per-user version only exists if
 * something else stores it.
 */
using System;
using System.Drawing;

using Microsoft.Win32;

namespace BrariRio
{
	/// <summary>ユーザー設定情報クラス</summary>
	public class UserSetting
	{
		/// <summary>
		/// Opened under the local machine root by the constructor and under the current user root
		/// by Load and Save.
		/// </summary>
		private static readonly string _RegRoot = "Software\\ZennoNia\\BrariRio";
		private static readonly string _RegInstallDirectory = "InstallDirectory";
		private static readonly string _RegVersion = "Version";
		private static readonly string _RegActivate = "Activate";
		private static readonly string _RegLastCheckUpdate = "LastCheckUpdate";
		private static readonly string _RegUpdateInterval = "UpdateInterval";
		private static readonly string _RegTransmissionInterval = "TransmissionInterval";
		private static readonly string _RegX = "X";
		private static readonly string _RegY = "Y";
		private static readonly string _RegNotifyNews = "NotifyNews";
		private static readonly string _RegCategory = "Category";
		private static readonly string _RegSortKind = "SortKind";

		private Category _category;
		private SortKind _kind;
		private string _install = string.Empty;
		private string _data = string.Empty;
		private string _version = "1.0.0";
		private Point _position = new Point(20, 20);
		private bool _news = true;
		private bool _activate = true;
		private DateTime _last = DateTime.MinValue;
		private TimeSpan _interval = new TimeSpan(1, 0, 0);
		private TimeSpan _transmission = new TimeSpan(0, 10, 0);

		/// <summary>コンストラクタ</summary>
		public UserSetting()
		{
			// アプリケーションのインストールフォルダを取得
			try
			{
				// Opened read-only. If the key is absent or a read throws, the install folder
				// stays empty and the version keeps its default.
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(_RegRoot, false))
				{
					if (key == null)
					{
						return;
					}
					_install = key.GetValue(_RegInstallDirectory, string.Empty) as string;
					_version = key.GetValue(_RegVersion, "1.0.0") as string;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}

		/// <summary>アプリケーションのインストールフォルダを取得する</summary>
		public string InstallDirectory
		{
			get { return _install; }
		}

		/// <summary>アプリケーションバージョンを取得する</summary>
		public string Version
		{
			get { return _version; }
		}

		/// <summary>ユーザー座標を取得または設定します。</summary>
		public Point Position
		{
			get { return _position; }
			set { _position = value; }
		}

		public bool Activated
		{
			get { return _activate; }
			set { _activate = value; }
		}

		/// <summary>リリースお知らせ機能のスイッチを取得または設定します。</summary>
		public bool NotifyNews
		{
			get { return _news; }
			set { _news = value; }
		}

		public DateTime LastCheckUpdate
		{
			get { return _last; }
			set { _last = value; }
		}

		public TimeSpan UpdateInterval
		{
			get { return _interval; }
			set { _interval = value; }
		}

		public TimeSpan TransmissionInterval
		{
			get { return _transmission; }
			set { _transmission = value; }
		}

		public Category Category
		{
			get { return _category; }
			set { _category = value; }
		}

		public SortKind SortKind
		{
			get { return _kind; }
			set { _kind = value; }
		}

		/// <summary>レジストリからデータを読み込む</summary>
		public void Load()
		{
			// ユーザー設定を取得
			try
			{
				// A missing key leaves every field unchanged. Each value is cast to int, so a
				// stored value of another type throws and stops the remaining reads: fields read
				// earlier keep their new values, and later ones keep their old ones.
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_RegRoot, false))
				{
					if (key == null)
					{
						return;
					}

					// Version
					string version = key.GetValue(_RegVersion, string.Empty) as string;
					// The user's stored version replaces the machine one only when it is the greater
					// version, compared part by part, so 1.10.0 ranks above 1.9.0.
					if (System.Version.TryParse(version, out System.Version user) && System.Version.TryParse(_version, out System.Version machine) && user > machine)
					{
						_version = version;
					}

					// Zero or a missing value keeps the previous value, which is DateTime.MinValue
					// by default.
					int last = (int)key.GetValue(_RegLastCheckUpdate, 0);
					if (last > 0)
					{
						_last = ToDateTime(last);
					}

					// Stored in seconds. Zero or missing keeps the default, so 1800 gives 30
					// minutes but 0 keeps one hour.
					int interval = (int)key.GetValue(_RegUpdateInterval, 0);
					if (interval > 0)
					{
						_interval = new TimeSpan(0, 0, interval);
					}

					// Same rule as the update interval; the default here is ten minutes.
					int transmission = (int)key.GetValue(_RegTransmissionInterval, 0);
					if (transmission > 0)
					{
						_transmission = new TimeSpan(0, 0, transmission);
					}

					// A missing coordinate falls back to the current position, which is (20, 20)
					// by default.
					int x = (int)key.GetValue(_RegX, _position.X);
					int y = (int)key.GetValue(_RegY, _position.Y);
					_position = new Point(x, y);


					// Any nonzero value reads as true, and a missing value defaults to true.
					int activate = (int)key.GetValue(_RegActivate, 1);
					_activate = activate == 0 ? false : true;

					int news = (int)key.GetValue(_RegNotifyNews, 1);
					_news = news == 0 ? false : true;

					// A missing value yields the boxed 0 default, which unboxes to Top. Stored
					// numbers outside the named values are kept unchecked.
					object category = key.GetValue(_RegCategory, 0);
					if (category != null)
					{
						_category = (Category)category;
					}

					// A missing value gives Topics, the zero value.
					object kind = key.GetValue(_RegSortKind, 0);
					if (kind != null)
					{
						_kind = (SortKind)kind;
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}

		/// <summary>レジストリにデータを書き込む</summary>
		public void Save()
		{
			try
			{
				// Creates the key when absent, so the first Save sets up the per-user entries that
				// Load reads.
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_RegRoot))
				{
					if (key == null)
					{
						return;
					}
					// チェックしてない場合は DateTime.MinValue を指定する
					key.SetValue(_RegLastCheckUpdate, ToUnixTime(_last));
					// Durations are truncated to whole seconds, so 90.7 seconds is written as 90.
					key.SetValue(_RegUpdateInterval, (int)_interval.TotalSeconds);
					key.SetValue(_RegTransmissionInterval, (int)_transmission.TotalSeconds);
					key.SetValue(_RegX, _position.X);
					key.SetValue(_RegY, _position.Y);
					// Booleans are written as 1 or 0, matching Load's nonzero test.
					key.SetValue(_RegActivate, _activate ? 1 : 0);
					key.SetValue(_RegNotifyNews, _news ? 1 : 0);
					key.SetValue(_RegCategory, (int)_category);
					key.SetValue(_RegSortKind, (int)_kind);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}

		/// <summary>Unix Time を DateTime に変換します</summary>
		/// <param name="unix"></param>
		/// <returns></returns>
		private DateTime ToDateTime(int unix)
		{
			// Treats the value as seconds since the Unix epoch in UTC and returns local time; 3600
			// gives one hour past the epoch, shown in the local zone.
			DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return baseTime.AddSeconds(unix).ToLocalTime();
		}

		/// <summary>DateTime を Unix Time に変換します</summary>
		/// <param name="time"></param>
		/// <returns></returns>
		private int ToUnixTime(DateTime time)
		{
			// Converts to UTC first, so a local time gives the same count as its UTC equivalent.
			// The int cast drops fractions of a second.
			DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return (int)((time.ToUniversalTime() - baseTime).TotalSeconds);
		}
	}
}
