/*
 * Tests startup from the ini and data files, adding entries by drag and drop, and saving on close.
 * Shortcut builds a minimal .lnk file that WshShell.CreateShortcut can follow to its target.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Launcher_KUN.Tests
{
	public class StartDropCloseTests : LauncherTest
	{
		[Fact]
		public void StartShowsTheIniPositionAndTheGroupsOfTheDataFile()
		{
			// The three lines are X, Y and the scale, read into Location and bairituHosei.
			File.WriteAllText("設定ファイル.ini", "300\n200\n1.5\n");
			// gone.sh is never created, yet its item still loads and shows.
			WriteData(Line(0, "Tools", 0, Script("hello"), ""), Line(0, "Tools", 1, Path.Combine(dir, "gone.sh"), ""), Line(1, "Other", 0, Script("hello2"), ""));
			Start();
			Assert.Equal(new Point(300, 200), form.Location);
			Assert.Equal(1.5, Field<double>("bairituHosei"));
			Assert.Equal(new[] { "Tools", "Other", "空", "hello", "gone" }, Shown());
		}

		[Fact]
		public void StartWithoutFilesShowsOneEmptyGroupAtTheOriginAndCloseMakesTheDataFolder()
		{
			Directory.Delete("Data");
			Start();
			Assert.Equal(new Point(0, 0), form.Location);
			Assert.Equal(new[] { "空" }, Shown());
			Drop(form, Script("hello"));
			form.Close();
			// A dropped file keeps its extension in the item name, unlike the names that Line
			// writes.
			Assert.Equal(new[] { "hello.sh" }, DataColumn(3));
		}

		[Fact]
		public void AFailedWriteOfTheDataFileIsShown()
		{
			// A folder at the data file's path makes the write on close fail.
			Directory.CreateDirectory(DATA_FILE);
			Start();
			bool shown = false;
			// An empty title matches the error dialog, which has no text.
			Answer("", d => { shown = true; d.Close(); });
			form.Close();
			Assert.True(shown);
		}

		[Fact]
		public void DropAddsFilesFoldersAndShortcutTargets()
		{
			WriteData(Line(0, "Tools", 0, Script("hello"), ""), Line(1, "グループ0", 0, Script("other"), ""));
			Start();
			string world = Script("world");
			Drop(form, world);
			Assert.Equal(new[] { "hello", "world.sh" }, Pages[0].items.Select(i => i.itemName));

			//空ボタンへは新しいグループ（MinEmptyNumber で命名）
			string folder = Path.Combine(dir, "folder");
			Directory.CreateDirectory(folder);
			Drop(GroupButton(2), folder);
			// グループ0 is already taken, so the new group becomes グループ1.
			Assert.Equal(new[] { "Tools", "グループ0", "グループ1", "空", "folder" }, Shown());
			Assert.Equal("Icon/folder.ico", Pages[2].items[0].iconFileName);

			//ショートカット、ショートカットへのショートカットはリンク先
			string link = Shortcut("world.lnk", world, true);
			// The confirmation is modal, so an answer is queued before each shortcut drop.
			Answer("リンクファイルの追跡確認", d => Press(d, "Yes"));
			Drop(form, link);
			Answer("リンクファイルの追跡確認", d => Press(d, "Yes"));
			Drop(form, Shortcut("link.lnk", link, false));
			// These drops land in the group created by the earlier drop. link.lnk points at
			// world.lnk and is followed through to world.
			Assert.Equal(new[] { folder, world, world }, Pages[2].items.Select(i => i.targetFileName));
		}

		[Fact]
		public void CloseWritesTheDataFileAndThePositionAndScale()
		{
			File.WriteAllText("設定ファイル.ini", "300\n200\n1.5\n");
			string hello = Script("hello"), world = Script("world");
			WriteData(Line(0, "Tools", 0, hello, "-a"));
			Start();
			Drop(form, world);
			form.Close();
			Assert.Equal("300\n200\n1.5\n", File.ReadAllText("設定ファイル.ini"));
			// The new item's line carries world's path as both icon and target, and an empty
			// option.
			Assert.Equal(HEADER + Line(0, "Tools", 0, hello, "-a") + "0, Tools, 1, world.sh, " + world + ", " + world + ", \n", File.ReadAllText(DATA_FILE));
		}

		//.lnk (Shell Link): ヘッダ、LinkTargetIDList（あれば）、LinkInfo の LocalBasePath と CommonPathSuffix
		string Shortcut(string name, string target, bool idList)
		{
			List<byte> data = new List<byte>(new byte[76]);
			data[0] = 76;
			// Bit 0x2 is always set, so LinkInfo is read. Bit 0x1 is added only with an ID list.
			data[20] = (byte)(idList ? 3 : 2);
			if (idList)
				data.AddRange(new byte[] { 4, 0, 2, 0, 0, 0 });
			byte[] basePath = Encoding.UTF8.GetBytes(Path.GetDirectoryName(target) + "/\0");
			byte[] suffix = Encoding.UTF8.GetBytes(Path.GetFileName(target) + "\0");
			// Seven 4-byte values take 28 bytes. The reader takes the fifth value (28) as the
			// base-path offset and the seventh as the suffix offset, placing the suffix right
			// after the base path.
			foreach (int value in new int[] { 28 + basePath.Length + suffix.Length, 28, 1, 0, 28, 0, 28 + basePath.Length })
				data.AddRange(System.BitConverter.GetBytes(value));
			data.AddRange(basePath);
			data.AddRange(suffix);
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, data.ToArray());
			return path;
		}
	}
}
