/*
 * Holds Undo entries on a last-in, first-out stack, and Pop returns null instead of failing when
 * the stack is empty.
 */
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using minermoleGUIcs.Data;

namespace minermoleGUIcs
{
	class UndoBuffer
	{
		private Stack _buffer;

		public UndoBuffer()
		{
			_buffer = new Stack();
		}
		public void Push(Undo undo)
		{
			_buffer.Push(undo);
		}
		public Undo Pop()
		{
			if(_buffer.Count>0)
				return (Undo)_buffer.Pop();
			else
				return null;
		}
		/// <summary>
		/// Pops index+1 entries and returns the last one: index 0 matches Pop, and index 2 drops
		/// the top two and returns the third; an index past the count makes Stack throw.
		/// </summary>
		public Undo Pop(int index)
		{
			if(_buffer.Count>0)
			{
				Undo undo=null;
				for(int i=0;i<=index;i++)
				undo=(Undo)_buffer.Pop();
				return undo;
			}
			else
				return null;
		}

		public bool Empty
		{
			get { return _buffer.Count==0; }
		}
		public List<string> GetItems()
		{
			List<string> items=new List<string>();
			// A Stack enumerates top first, so list position i matches Pop(i).
			foreach(Undo undo in _buffer)
			{
				items.Add(undo.Text);
			}
			return items;
		}
	}
}
