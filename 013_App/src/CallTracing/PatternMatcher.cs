namespace CallTracing {

/// <summary>
/// Wildcard patterns: '*' stands for any run of characters, '?' for any one character.
/// </summary>
public class PatternMatcher {
	/// <summary>
	/// True when the whole text matches. canExtend is cleared when no longer text starting with
	/// this one can match either: pattern "{a}{b}" against "{c}" clears it, against "{a}" not.
	/// </summary>
	public static bool Match(string pattern, string text, ref bool canExtend) {
		bool[] states = Close(pattern, new bool[pattern.Length + 1], 0);

		foreach(char character in text) {
			bool[] next = new bool[pattern.Length + 1];
			bool alive = false;

			for(int index = 0; index < pattern.Length; index++) {
				if(!states[index])
					continue;

				if(pattern[index] == '*') {
					next = Close(pattern, next, index);
					alive = true;
				}
				else if(pattern[index] == '?' || pattern[index] == character) {
					next = Close(pattern, next, index + 1);
					alive = true;
				}
			}

			if(!alive) {
				canExtend = false;
				return false;
			}

			states = next;
		}

		canExtend = true;
		return states[pattern.Length];
	}

	/// <summary>
	/// Marks the position and every position after a run of '*' that follows it.
	/// </summary>
	private static bool[] Close(string pattern, bool[] states, int position) {
		states[position] = true;

		while(position < pattern.Length && pattern[position] == '*') {
			position += 1;
			states[position] = true;
		}

		return states;
	}
}
}
