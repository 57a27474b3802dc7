// Stand-in for the provider's WQL parser: the SELECT shapes the kit sends
// (SELECT * | [Class.]Prop, ... FROM Class [WHERE [Class.]Prop (= | LIKE) literal {AND ...}]).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    internal sealed class WqlQuery
    {
        internal string ClassName;
        internal List<string> Properties;     // null for *
        internal readonly List<Condition> Conditions = new List<Condition>();

        internal sealed class Condition
        {
            internal string Property;
            internal bool Like;
            internal string Text;
            internal bool Quoted;
        }

        private sealed class Token
        {
            internal string Text;
            internal bool Literal;
            internal bool Quoted;
        }

        internal static WqlQuery Parse(string text)
        {
            var tokens = Tokenize(text);
            int i = 0;
            Token Next() => i < tokens.Count ? tokens[i++] : throw Invalid(text, "unexpected end");
            bool IsWord(string word) => i < tokens.Count && !tokens[i].Literal && tokens[i].Text.Equals(word, StringComparison.OrdinalIgnoreCase);
            void Expect(string word)
            {
                if (!IsWord(word))
                    throw Invalid(text, word + " expected");
                i++;
            }
            string Name()
            {
                Token t = Next();
                if (t.Literal || !(char.IsLetter(t.Text[0]) || t.Text[0] == '_'))
                    throw Invalid(text, "name expected at '" + t.Text + "'");
                return t.Text.Substring(t.Text.LastIndexOf('.') + 1);    // Class.Prop -> Prop
            }

            var query = new WqlQuery();
            Expect("SELECT");
            if (IsWord("*"))
                i++;
            else
            {
                query.Properties = new List<string> { Name() };
                while (IsWord(","))
                {
                    i++;
                    query.Properties.Add(Name());
                }
            }
            Expect("FROM");
            query.ClassName = Name();
            if (i < tokens.Count)
            {
                Expect("WHERE");
                while (true)
                {
                    var condition = new Condition { Property = Name() };
                    // Unlike WQL, which also has <, >, <>, OR, NOT and IS NULL, this stub takes
                    // only = or LIKE conditions joined by AND. Any other operator throws an
                    // invalid-query error: a character such as < already fails in Tokenize, and a
                    // word such as OR fails at the final check.
                    if (IsWord("LIKE"))
                        condition.Like = true;
                    else if (!IsWord("="))
                        throw Invalid(text, "= or LIKE expected");
                    i++;
                    Token value = Next();
                    if (!value.Literal)
                        throw Invalid(text, "value expected at '" + value.Text + "'");
                    condition.Text = value.Text;
                    condition.Quoted = value.Quoted;
                    query.Conditions.Add(condition);
                    if (!IsWord("AND"))
                        break;
                    i++;
                }
            }
            if (i < tokens.Count)
                throw Invalid(text, "unexpected '" + tokens[i].Text + "'");
            return query;
        }

        /// <summary>Words, * , = and literals: '...' or "..." (\x escapes, '' doubling) and numbers.</summary>
        private static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                    i++;
                else if (c == '\'' || c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; ; )
                    {
                        if (i >= text.Length)
                            throw Invalid(text, "unterminated string");
                        char d = text[i++];
                        if (d == '\\' && i < text.Length)
                            sb.Append(text[i++]);
                        else if (d == c && c == '\'' && i < text.Length && text[i] == '\'')
                        {
                            sb.Append('\'');
                            i++;
                        }
                        else if (d == c)
                            break;
                        else
                            sb.Append(d);
                    }
                    tokens.Add(new Token { Text = sb.ToString(), Literal = true, Quoted = true });
                }
                else if (char.IsDigit(c) || c == '-')
                {
                    int start = i++;
                    while (i < text.Length && char.IsDigit(text[i]))
                        i++;
                    tokens.Add(new Token { Text = text.Substring(start, i - start), Literal = true });
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'))
                        i++;
                    tokens.Add(new Token { Text = text.Substring(start, i - start) });
                }
                else if (c == '*' || c == ',' || c == '=')
                    tokens.Add(new Token { Text = text[i++].ToString() });
                else
                    throw Invalid(text, "unexpected '" + c + "'");
            }
            return tokens;
        }

        private static SmsQueryException Invalid(string text, string reason)
            => new SmsQueryException("Invalid query (" + reason + "): " + text, 0, 0x80041017);

        /// <summary>WQL comparison: case-insensitive; numbers compare as numbers; LIKE knows % _ and [set].</summary>
        internal bool Matches(WqlResultObject row)
        {
            foreach (var condition in Conditions)
            {
                object value = row.GetValue(condition.Property);
                if (value == null)
                    return false;
                string text = InMemorySite.Format(value);
                if (condition.Like)
                {
                    if (!LikePattern(condition.Text).IsMatch(text))
                        return false;
                }
                else if (value is int || !condition.Quoted)
                {
                    if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long a)
                        || !long.TryParse(condition.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long b) || a != b)
                        return false;
                }
                else if (!string.Equals(text, condition.Text, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        private static Regex LikePattern(string pattern)
        {
            var sb = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                int close = c == '[' ? pattern.IndexOf(']', i + 1) : -1;
                if (c == '%')
                    sb.Append(".*");
                else if (c == '_')
                    sb.Append('.');
                else if (close > i)
                {
                    string set = pattern.Substring(i + 1, close - i - 1);
                    bool negate = set.StartsWith("^");
                    sb.Append(negate ? "[^" : "[").Append(Regex.Escape(negate ? set.Substring(1) : set).Replace("]", "\\]")).Append(']');
                    i = close;
                }
                else
                    sb.Append(Regex.Escape(c.ToString()));
            }
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }
    }
}
