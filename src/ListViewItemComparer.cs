/*
 * Orders ListView rows by the Tag stored on one subitem column, so a column sorts by its
 * underlying value. The lower and greater fields hold -1 and 1, or the reverse for descending
 * order. Null tags sort first when ascending. Pairs of int, long, double, string or DateTime
 * values are compared by value. BsonDocument tags fall back to the subitem text, and any other
 * pairing counts as equal.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace minermoleGUIcs
{
	class ListViewItemComparer : IComparer
	{
		// Specify the column to be sorted
		private int col;
		
		// Specify the sorting seq
		private int lower;
		private int greater;
		
		public ListViewItemComparer()
		{
			col = 0;
			lower = -1;
			greater = 1;
		}
		public ListViewItemComparer(int column)
		{
			col = column;
			lower = -1;
			greater = 1;
		}
		public ListViewItemComparer(int column, bool asc)
		{
			col = column;
			if( asc )
			{
				lower = -1;
				greater = 1;
			}
			else
			{
				lower = 1;
				greater = -1;
			}
		}
		
		public int Compare(object x, object y)
		{
			object d1 = ((ListViewItem)x).SubItems[col].Tag;
			object d2 = ((ListViewItem)y).SubItems[col].Tag;

			if( d1 == null && d2 != null )
				return lower;	// Lower than data 2
			if( d1 != null && d2 == null )
				return greater;	// Greater than data 2
			if( d1 == null && d2 == null )
				return 0;
			
			if( d1 is int && d2 is int )
			{
				int i1 = (int)d1;
				int i2 = (int)d2;
				if( i1 < i2 )
					return lower;
				if( i1 > i2 )
					return greater;
				return 0;
			}

			if( d1 is long && d2 is long )
			{
				long i1 = (long)d1;
				long i2 = (long)d2;
				if( i1 < i2 )
					return lower;
				if( i1 > i2 )
					return greater;
				return 0;
			}

			if( d1 is double && d2 is double )
			{
				double i1 = (double)d1;
				double i2 = (double)d2;
				if( i1 < i2 )
					return lower;
				if( i1 > i2 )
					return greater;
				return 0;
			}
			
			// Multiplying by greater reverses the result for descending order: Compare("a","b") is
			// negative, and times -1 it becomes positive.
			if( d1 is string && d2 is string )
				return String.Compare( (string)d1, (string)d2 ) * greater;
			
			if( d1 is DateTime && d2 is DateTime )
				return DateTime.Compare( (DateTime)d1, (DateTime)d2 ) * greater;
			
			// Only d1's type is checked here, and the subitem display texts are compared.
			if( d1 is BsonDocument )
			{
				string s1 = ((ListViewItem)x).SubItems[col].Text;
				string s2 = ((ListViewItem)y).SubItems[col].Text;
				return String.Compare( s1, s2 ) * greater;
			}
			
			// Mixed types, such as an int against a long, compare equal.
			return 0;
		}
	}
}
