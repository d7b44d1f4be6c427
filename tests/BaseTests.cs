/*
 * Unit tests for three helpers that need no database: UndoBuffer's stack order and indexed pop,
 * ListViewItemComparer's ordering of tags by type and direction, and ConfigEditor's reading,
 * writing and removal of application settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using minermoleGUIcs.Data;
using Xunit;

namespace minermoleGUIcs.Tests
{
    public class UndoBufferTests
    {
        [Fact]
        public void PopIndexPopsThatManyAndItemsMatchPopOrder()
        {
            UndoBuffer buffer = new UndoBuffer();
            // An empty buffer reports Empty, and Pop returns null instead of throwing.
            Assert.True(buffer.Empty);
            Assert.Null(buffer.Pop());
            foreach (string text in new[] { "a", "b", "c", "d" })
                buffer.Push(new Undo(null, null, 10, 0, text, false, null, null));

            List<string> items = buffer.GetItems();
            // GetItems lists the newest first.
            Assert.Equal(new[] { "d", "c", "b", "a" }, items);
            // Pop(2) removes d, c and b and returns b, the item at index 2, so only a is left.
            Assert.Equal(items[2], buffer.Pop(2).Text);
            Assert.Equal("a", buffer.Pop().Text);
            Assert.True(buffer.Empty);
        }

        [Fact]
        public void PopPastTheEndThrows()
        {
            UndoBuffer buffer = new UndoBuffer();
            buffer.Push(new Undo());
            // With one item in the buffer, index 1 is past the end and throws.
            Assert.Throws<InvalidOperationException>(() => buffer.Pop(1));
        }
    }

    public class ListViewItemComparerTests
    {
        private static ListViewItem Item(object tag)
        {
            ListViewItem item = new ListViewItem("x");
            // The comparer reads the Tag of the subitem at its column, here column 0.
            item.SubItems[0].Tag = tag;
            return item;
        }

        [Fact]
        public void NullTagsSortFirstAscendingAndLastDescending()
        {
            // A null tag sorts before a value when ascending and after it when descending. Two
            // nulls are equal, as checked through the one-argument constructor.
            Assert.Equal(-1, new ListViewItemComparer(0, true).Compare(Item(null), Item(5)));
            Assert.Equal(1, new ListViewItemComparer(0, false).Compare(Item(null), Item(5)));
            Assert.Equal(0, new ListViewItemComparer(0).Compare(Item(null), Item(null)));
        }

        [Fact]
        public void TypedTagsCompareByValueInTheGivenDirection()
        {
            ListViewItemComparer asc = new ListViewItemComparer(0, true);
            ListViewItemComparer desc = new ListViewItemComparer(0, false);
            Assert.True(asc.Compare(Item(9), Item(10)) < 0);
            Assert.True(desc.Compare(Item(9L), Item(10L)) > 0);
            Assert.True(asc.Compare(Item(2.5), Item(1.5)) > 0);
            Assert.True(asc.Compare(Item("b"), Item("a")) > 0);
            Assert.True(desc.Compare(Item(new DateTime(2000, 1, 1)), Item(new DateTime(2001, 1, 1))) > 0);
            // Tags of different types, the int 1 and the string "1", compare as equal.
            Assert.Equal(0, asc.Compare(Item(1), Item("1")));
        }
    }

    public class ConfigEditorTests
    {
        [Fact]
        public void WritesNewAndExistingKeysAndRemovesThem()
        {
            // A random key name keeps the test clear of existing settings.
            string key = "testkey" + Guid.NewGuid().ToString("N");
            Assert.Null(ConfigEditor.ReadSetting(key));
            // A missing key reads as null, and as -1 through ReadSettingInt.
            Assert.Equal(-1, ConfigEditor.ReadSettingInt(key));

            ConfigEditor.WriteSetting(key, "12");
            Assert.Equal(12, ConfigEditor.ReadSettingInt(key));
            ConfigEditor.WriteSetting(key, "abc");
            Assert.Equal("abc", ConfigEditor.ReadSetting(key));
            // A value that is not a number also reads as -1.
            Assert.Equal(-1, ConfigEditor.ReadSettingInt(key));

            ConfigEditor.RemoveSetting(key);
            Assert.Null(ConfigEditor.ReadSetting(key));
            // Removing an absent key throws a plain Exception whose message names the key.
            Exception e = Assert.Throws<Exception>(() => ConfigEditor.RemoveSetting(key));
            Assert.Contains(key, e.Message);
        }
    }
}
