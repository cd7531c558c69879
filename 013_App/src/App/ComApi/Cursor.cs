/*
 * Keeps a position in the list; MoveNext and MovePrevious step one item and update Current,
 * returning false without moving at either end. MoveToFirst jumps to index 0, and on an empty list
 * every move does nothing.
 */
namespace App.ComApi {
using System.Collections;

public class Cursor : ArrayList {
	private int position = -1;
	private object current;

	public object Current {
		get {
			return this.current;
		}
	}

	/// <summary>
	/// position starts before the first item, so the first MoveNext lands on index 0.
	/// </summary>
	public bool MoveNext() {
		if(this.Count == 0)
			return false;

		if(this.position + 1 > this.Count - 1)
			return false;

		this.position += 1;
		this.current = this[this.position];

		return true;
	}

	public bool MovePrevious() {
		if(this.Count == 0)
			return false;

		if(this.position - 1 < 0)
			return false;

		this.position -= 1;
		this.current = this[this.position];

		return true;
	}

	public void MoveToFirst() {
		if(this.Count == 0)
			return;

		this.position = 0;
		this.current = this[this.position];
	}
}
}
