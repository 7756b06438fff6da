/*
 * Drives the form with simulated mouse messages, hover events and keys. The tests check which
 * script is launched (through the log), which group is shown, and how dragging and deleting change
 * the screen and the data file.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Launcher_KUN.Tests
{
	public class MouseAndKeyTests : LauncherTest
	{
		[Fact]
		public void ClickEnterAndSpaceStartTheItemOnce()
		{
			// The third line is written by hand, with a target dir/gone that never exists.
			WriteData(Line(0, "Tools", 0, Script("hello"), "-a"), Line(0, "Tools", 1, Script("world"), ""), "0, Tools, 2, gone, Icon/folder.ico, " + dir + "/gone, \n");
			Start();
			// Hovering back and forth between items must launch nothing; only the click that
			// follows does.
			for (int n = 0; n < 3; n++)
			{
				Enter(Item(0));
				Enter(Item(1));
			}
			Click(Item(0));
			Assert.Equal(new[] { "hello -a" }, Log());
			Key(Keys.Return);
			Key(Keys.Space);
			// Return and Space each launch the current item again, bringing the log to three
			// entries.
			Assert.Equal(new[] { "hello -a", "hello -a", "hello -a" }, Log());

			//対象が無いアイテムは何も起動しない
			Click(Item(2));
			Assert.Equal(3, Log().Length);
			// A missing target still becomes the current item, even though nothing starts.
			Assert.Equal(2, Field<int>("CurrentItem"));
		}

		[Fact]
		public void ClickHoverAndTabOnAGroupButtonShowItsItems()
		{
			WriteData(Line(0, "Tools", 0, Script("hello"), ""), Line(1, "Other", 0, Script("hello2"), ""));
			Start();
			Click(GroupButton(1));
			Assert.Equal(new[] { "Tools", "Other", "空", "hello2" }, Shown());
			Raise(GroupButton(0), "MouseHover", System.EventArgs.Empty);
			Assert.Equal(new[] { "Tools", "Other", "空", "hello" }, Shown());
			Raise(GroupButton(2), "MouseHover", System.EventArgs.Empty);
			// Hovering the "空" button leaves the shown group as it was.
			Assert.Equal(new[] { "Tools", "Other", "空", "hello" }, Shown());

			//Tab はアイテム、次のグループの順
			Tab();
			Tab();
			Assert.Equal(new[] { "Tools", "Other", "空", "hello2" }, Shown());
		}

		[Fact]
		public void DraggingMovesItemsAndGroupsAndLaunchesNothing()
		{
			WriteData(Line(0, "Tools", 0, Script("a"), ""), Line(0, "Tools", 1, Script("b"), ""), Line(0, "Tools", 2, Script("c"), ""), Line(1, "Other", 0, Script("d"), ""));
			Start();
			Drag(Item(0), Item(1));
			// The dragged item is placed before the target. Dropping a onto its neighbour b
			// therefore keeps a, b, c.
			Assert.Equal(new[] { "a", "b", "c", "d" }, DataColumn(3));
			Drag(Item(2), Item(0));
			Assert.Equal(new[] { "Tools", "Other", "空", "c", "a", "b" }, Shown());
			// c is moved before a, giving c, a, b, and the data file is rewritten at once.
			Assert.Equal(new[] { "c", "a", "b", "d" }, DataColumn(3));
			Drag(Icon(1), Icon(0));
			// Icons drag like items: a moves before c.
			Assert.Equal(new[] { "a", "c", "b", "d" }, DataColumn(3));
			Drag(GroupButton(1), GroupButton(0));
			Assert.Equal(new[] { "Other", "Tools", "Tools", "Tools" }, DataColumn(1));
			Assert.Empty(Log());

			//押して離すだけなら移動せず一度だけ起動
			Click(Item(0));
			// The empty option makes the log line "d " with a trailing space. The current group is
			// now Other, moved to the front.
			Assert.Equal(new[] { "d " }, Log());
			Assert.Equal(new[] { "d", "a", "c", "b" }, DataColumn(3));
		}

		[Fact]
		public void RightDoubleClickAndDeleteRemoveItemsAndGroups()
		{
			WriteData(Line(0, "Tools", 0, Script("a"), ""), Line(0, "Tools", 1, Script("b"), ""), Line(0, "Tools", 2, Script("c"), ""), Line(1, "Other", 0, Script("d"), ""), Line(2, "Misc", 0, Script("e"), ""));
			Start();
			RightDoubleClick(Item(1));
			Assert.Equal(new[] { "Tools", "Other", "Misc", "空", "a", "c" }, Shown());
			Key(Keys.Delete);
			Assert.Equal(new[] { "Tools", "Other", "Misc", "空", "a" }, Shown());
			RightDoubleClick(Item(0));
			// Removing the last item of Tools removes the group as well.
			Assert.Equal(new[] { "Other", "Misc", "空", "d" }, Shown());
			RightDoubleClick(GroupButton(1));
			Assert.Equal(new[] { "Other", "空" }, Shown());
			Key(Keys.Delete);
			Assert.Equal(new[] { "Other", "空" }, Shown());

			//アイテム未選択なら Delete はグループを削除
			Raise(GroupButton(0), "MouseHover", System.EventArgs.Empty);
			Key(Keys.Delete);
			Assert.Equal(new[] { "空" }, Shown());
		}
	}
}
