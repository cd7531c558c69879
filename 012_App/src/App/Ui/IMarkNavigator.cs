/*
 * Declares marking of matches for a function name, either all at once or stepping first, next or
 * previous, with match-case and whole-word options, plus keeping recent search settings.
 */
using System.Collections;

namespace App.Ui
{
    public interface IMarkNavigator
    {
        bool MarkAll(string functionName, bool MatchCase, bool WholeWords, bool XuList);

        bool MarkFirst(string functionName, bool MatchCase, bool WholeWords, bool XuList);

        bool MarkNext(string functionName, bool MatchCase, bool WholeWords, bool XuList);

        bool MarkPrevious(string functionName, bool MatchCase, bool WholeWords, bool XuList);

        void StoreRecentSettings(ArrayList recentSettings);
    }
}
