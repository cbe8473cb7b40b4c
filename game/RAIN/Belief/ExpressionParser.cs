/*
 * Turns text such as "2 * (x + t)" into an Expression tree by recursive descent over a string
 * passed by reference, each helper consuming what it recognizes and trimming the whitespace after
 * it. ParseExpression reads one operand, then an operator, then parses the rest of the text as the
 * right operand and hands the combined node to FixOperatorPrecedence. Every error, including
 * leftover text, is caught in Parse, which then returns a new default Expression instead of
 * throwing; the input text is always stored in ExpressionAsEntered.
 */
using System.Globalization;
using RAIN.Action;
using RAIN.Core;

namespace RAIN.Belief
{
	public static class ExpressionParser
	{
		/// <summary>
		/// Private marker thrown to abort parsing; Parse catches every exception, so it never
		/// leaves this class.
		/// </summary>
		private class ParseException : System.Exception
		{
		}

		public static Expression Parse(string expression)
		{
			if (expression == null)
			{
				// Null input becomes "", so ExpressionAsEntered is never null.
				expression = "";
			}

			Expression result = null;

			try
			{
				string text = expression.Trim();
				if (text.Length == 0)
				{
					throw new ParseException();
				}

				result = ParseExpression(ref text);
				// Leftover text, such as the ")" in "1)", means the whole input was not consumed
				// and fails the parse.
				if (text.Trim().Length != 0)
				{
					throw new ParseException();
				}
			}
			catch (System.Exception)
			{
				result = new Expression();
			}

			result.ExpressionAsEntered = expression;

			return result;
		}

		private static Expression ParseExpression(ref string text)
		{
			if (text.Length == 0)
			{
				throw new ParseException();
			}

			// Operands are tried as number, then identifier, then parenthesized; each returns null
			// without consuming text when it does not match.
			Expression left = ParseNumber(ref text);

			if (left == null)
			{
				left = ParseIdentifier(ref text);
			}

			if (left == null)
			{
				left = ParseParenthesized(ref text);
			}

			if (left == null)
			{
				throw new ParseException();
			}

			if (text.Length == 0)
			{
				return left;
			}

			// A closing parenthesis ends this operand so the enclosing ParseParenthesized can
			// consume it.
			if (text[0] == ')')
			{
				return left;
			}

			Expression.OperatorType op = ParseOperator(ref text);

			if (op == Expression.OperatorType.NO_OP)
			{
				throw new ParseException();
			}

			// Recursing on the remainder makes "1 - 2 - 3" build as 1 combined with the tree for
			// "2 - 3" before FixOperatorPrecedence runs.
			Expression right = ParseExpression(ref text);

			if (right == null)
			{
				throw new ParseException();
			}

			Expression combined = new Expression();

			combined.SetExpression(left, op, right, false);
			combined.FixOperatorPrecedence();

			text = text.Trim();

			return combined;
		}

		private static Expression ParseNumber(ref string text)
		{
			string digits = "";
			bool allowDecimalPoint = true;

			int index = 0;

			for (; index < text.Length; index++)
			{
				if (System.Char.IsDigit(text[index]))
				{
					digits = digits + text[index];
				}
				else if (text[index] == '.' && allowDecimalPoint != false)
				{
					// Only the first '.' is taken; "1.2.3" stops at the second dot, and ".3" then
					// fails as an operator.
					digits = digits + text[index];
					allowDecimalPoint = false;
				}
				else if (text[index] == '-' && index == 0)
				{
					// Digits is now non-empty, so "-x" or a lone "-" reaches float.Parse with just
					// "-", which throws and makes Parse return a default Expression.
					digits = "-";
				}
				else
				{
					break;
				}
			}

			if (digits.Length > 0)
			{
				text = text.Substring(index).Trim();

				Expression constant = new Expression();
				// InvariantCulture fixes '.' as the decimal separator whatever the machine's
				// locale.
				constant.SetConstant(float.Parse(digits, CultureInfo.InvariantCulture));
				return constant;
			}
			else
			{
				return null;
			}
		}

		private static Expression ParseIdentifier(ref string text)
		{
			string name = "";

			int index = 0;

			bool hasLetter = false;

			for (; index < text.Length; index++)
			{
				char ch = text[index];

				if (System.Char.IsLetter(ch))
				{
					hasLetter = true;
					name = name + ch;
				}
				else if (System.Char.IsDigit(ch))
				{
					if (hasLetter)
					{
						name = name + ch;
					}
					else
					{
						// A digit before any letter or underscore rejects the identifier.
						return null;
					}
				}
				else if (ch == '_')
				{
					hasLetter = true;
					name = name + ch;
				}
				else
				{
					break;
				}
			}

			if (name.Length > 0)
			{
				if (hasLetter)
				{
					text = text.Substring(index).Trim();

					Expression variable = new Expression();

					// The single name "t" always means time and never becomes a variable.
					if (name == "t")
					{
						variable.SetTimeExpression();
					}
					else
					{
						variable.SetVariable(name);
					}

					return variable;
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}

		}

		private static Expression ParseParenthesized(ref string text)
		{
			if (text.Length == 0)
			{
				return null;
			}

			if (text[0] == '(')
			{
				text = text.Substring(1).Trim();

				Expression inner = ParseExpression(ref text);

				if (text.Length == 0 || text[0] != ')')
				{
					// A missing ")", as in "(1 + 2", fails the parse.
					throw new ParseException();
				}

				text = text.Substring(1).Trim();

				inner.SetAtomic(true);

				return inner;
			}
			else
			{
				return null;
			}
		}

		private static Expression.OperatorType ParseOperator(ref string text)
		{
			Expression.OperatorType op = Expression.OperatorType.NO_OP;

			if (text.Length > 0)
			{
				switch (text[0])
				{
					case '+':
						op = Expression.OperatorType.PLUS;
						break;
					case '-':
						op = Expression.OperatorType.MINUS;
						break;
					case '/':
						op = Expression.OperatorType.DIVIDEDBY;
						break;
					case '*':
						op = Expression.OperatorType.TIMES;
						break;
					default:
						// Any other character, such as '^', leaves text untouched and returns
						// NO_OP, which ParseExpression treats as an error.
						return Expression.OperatorType.NO_OP;
				}

				text = text.Substring(1).Trim();
			}

			return op;
		}
	}
}
