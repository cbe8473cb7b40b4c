#region Using Directives

using System;
using ComparisonType = RAIN.Belief.ConditionalExpression.ComparisonType;

using Math = System.Math;

#endregion

namespace RAIN.Belief
{
	public static class ConditionalExpressionParser
	{
		#region Public Interface
		
		public static ConditionalExpression Parse(string expression)
		{
			if (expression == null)
				expression = "";
			
			ConditionalExpression conditionalExpression = null;
			
			try
			{
				// Clean up the expression.
				string cleanedExpression = expression.Trim();
				
				if (cleanedExpression.Length == 0) 
				{
					throw new ParseException();
				}
				
				conditionalExpression = RAIN_PrimaryParse(cleanedExpression);
			}
			catch
			{
				conditionalExpression = new ConditionalExpression();
			}
			
			conditionalExpression.ExpressionAsEntered = expression;
				
			return conditionalExpression;
		}

		#endregion
		
		#region Private Interface
		
		/*
					Find the first relational token (~~, !=, ==, <= etc) and split the expression there.
					Parse the left half with ExpressionParser.Parse, then parse the operator, then the right half.
					If any of these steps fails the whole expression is considered invalid.
				*/
		
		private static ConditionalExpression RAIN_PrimaryParse(string expression) 
		{
			if (expression.Length == 0)
				throw new ParseException();
			
			int cIndex = IndexOfRelational(expression);
			if (cIndex < 0)
				throw new ParseException();
			
			// Break the string into left and right halves.
			string lhs = expression.Substring(0, cIndex);
			string rhs = expression.Substring(cIndex);

			// Try to parse the left half.
			Expression lhsE = ExpressionParser.Parse(lhs);
			if (lhsE == null)
			{
				throw new ParseException();
			}
			
			ComparisonType cType = ParseRelational(ref rhs);
			if (cType == ComparisonType.NO_OP) 
			{
				throw new ParseException();
			}
			
			//	Try to parse the RHS expression.
			Expression rhsE = ExpressionParser.Parse(rhs);
			if (rhsE == null)
				throw new ParseException();
			
 			// Build the ConditionalExpression from both sides and the operator.
			ConditionalExpression cExpression = new ConditionalExpression();
			cExpression.SetExpression(lhsE, cType, rhsE);
			
			return cExpression;
		}
		
		private static char[] comparisonTokens = new [] { '!', '=', '<', '>', '~' };
		private static int IndexOfRelational(string expression) 
		{
			return expression.IndexOfAny(comparisonTokens, 0);
		}
		
		private static ComparisonType ParseRelational(ref string expression) 
		{
			ComparisonType compareType = ComparisonType.NO_OP;
			
			if (expression.Length <= 1) 
			{
				return ComparisonType.NO_OP;
			}
			
			string twoToken = expression.Substring(0, 2);
			if (twoToken == "==") 
			{
				compareType = ComparisonType.EQ;
				expression = expression.Substring(2).Trim();
			}
			else if (twoToken == "!=") 
			{
				compareType = ComparisonType.NEQ;
				expression = expression.Substring(2).Trim();
			}
			else if (twoToken == "~~") 
			{
				compareType = ComparisonType.APPROX;
				expression = expression.Substring(2).Trim();
			}
			else if (twoToken == "!~") 
			{
				compareType = ComparisonType.NAPPROX;
				expression = expression.Substring(2).Trim();
			}
			else if (twoToken == "<=") 
			{
				compareType = ComparisonType.LE;
				expression = expression.Substring(2).Trim();
			}
			else if (twoToken == ">=") 
			{
				compareType = ComparisonType.GE;
				expression = expression.Substring(2).Trim();
			}
				// Now try one character tokens:
			else if (twoToken[0] == '<') 
			{
				compareType = ComparisonType.LT;
				expression = expression.Substring(1).Trim();
			}
			else if (twoToken[0] == '>') 
			{
				compareType = ComparisonType.GT;
				expression = expression.Substring(1).Trim();
			}
			
			return compareType;
		}

		class ParseException : Exception
		{
			public ParseException()
			{
			}
		}		

		#endregion
	}
}
