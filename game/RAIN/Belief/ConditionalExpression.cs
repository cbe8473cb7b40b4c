#region Using Directives

using UnityEngine;

using System;

using RAIN.Action;

using Math = System.Math;

#endregion

namespace RAIN.Belief
{
	[Serializable]
	public class ConditionalExpression
	{
		#region Types

		public enum ComparisonType
		{
			GT,
			LT,
			GE,
			LE,
			EQ,
			NEQ,
			APPROX,
			NAPPROX,
			NO_OP
		}

		#endregion

		#region Internal Members

		[SerializeField]
		private string expressionAsEntered_;
		[SerializeField]
		private Expression leftHandSide_;
		[SerializeField]
		private Expression rightHandSide_;
		[SerializeField]
		private ComparisonType type_;

		#endregion
		
		#region Constructors
		
		/*!
		 * \overload ConditionalExpression()
		 * \brief Constructs a ConditionalExpression object without any sides, which is therefore invalid.
		 */
		public ConditionalExpression() 
		{
		}
		
		/*!
		 * \overload ConditionalExpression(Expression expr1, ComparisonType comparisonOperator, Expression expr2)
		 * \brief Constructs a ConditionExpression object in the form <expr1> <comparisonOperator> <expr2> (e.g. x > 3)
		 * \param expr1 LHS of the comparison expression
		 * \param comparisonOperator The ComparisonType indicating the comparison
		 * \param expr2 RHS of the comparison expression
		 */
		public ConditionalExpression(Expression expr1, ComparisonType comparisonOperator, Expression expr2) 
		{
			leftHandSide_ = expr1;
			rightHandSide_ = expr2;
			type_ = comparisonOperator;
		}

		#endregion
		
		#region Public Interface

		public bool IsValid
		{
			get 
			{ 
				return 
					leftHandSide_ != null && 
					rightHandSide_ != null && 
					leftHandSide_.IsValid && 
					rightHandSide_.IsValid &&
					type_ != ComparisonType.NO_OP;
			}
		}

		/*!
		 * \brief Marks the given ConditionalExpression as invalid.
		 */
		public void SetInvalid() 
		{
			type_ = ComparisonType.NO_OP;
		}

		public string ExpressionAsEntered
		{
			get { return expressionAsEntered_; }
			set { expressionAsEntered_ = value; }
		}

		public void RenameVariable(string originalName, string newName)
		{
			if (leftHandSide_ != null)
				leftHandSide_.RenameVariable(originalName, newName);
			if (rightHandSide_ != null)
				rightHandSide_.RenameVariable(originalName, newName);
		}
		
		/*!
		 * \brief Set the LHS, comparison operator, and RHS in one call, overwriting any existing expression.
		 * \param expr1 LHS of the comparison expression
		 * \param comparisonOperator The ComparisonType indicating the comparison
		 * \param expr2 RHS of the comparison expression
		 */
		public void SetExpression(Expression expr1, ComparisonType comparisonOperator, Expression expr2) 
		{
			leftHandSide_ = expr1;
			rightHandSide_ = expr2;
			type_ = comparisonOperator;
		}
		
		/*!
		 * \brief Evaluates the given ConditionalExpression to a boolean value.
		 * \param deltaTime The delta time value to use as the value of the time ('t') variable.
		 * \param actionContext The action context to use for retrieving variable values.
		 * \return The boolean result of the comparison expression.
		 */
		public bool Evaluate(float deltaTime, ActionContext actionContext) 
		{
			// If either side of the ConditionalExpression is missing, immediately return false,
			if (leftHandSide_ == null || rightHandSide_ == null) 
			{ 
				return false; 
			}
			
			// We need to evaluate the two Expression binaries to get their value.
			float lhs = leftHandSide_.Evaluate(deltaTime, actionContext);
			float rhs = rightHandSide_.Evaluate(deltaTime, actionContext);
			
			// We can immediately return false if either of the sides evaluated to NaN
			if (float.IsNaN(lhs) || float.IsNaN(rhs)) 
			{ 
				return false; 
			}
			
			// And then just compare the two values under consideration of the ConditionalExpression's comparison operator.
			switch (type_) 
			{
			case ComparisonType.APPROX:
				return Mathf.Approximately(lhs, rhs);
			case ComparisonType.EQ:
				return (lhs == rhs);
			case ComparisonType.GE:
				return (lhs >= rhs);
			case ComparisonType.GT:
				return (lhs > rhs);                                                                    
			case ComparisonType.LE:
				return (lhs <= rhs);
			case ComparisonType.LT:
				return (lhs < rhs);
			case ComparisonType.NEQ:
				return (lhs != rhs);
			case ComparisonType.NAPPROX:
				return !Mathf.Approximately(lhs, rhs);
			default:
				return false;
			}
		}                                                                           


		/*!
		 * \brief Returns the ConditionalExpression as a string representation.
		 */
		public override string ToString() 
		{
			string val = "";
			
			if (leftHandSide_ != null) 
			{
				val = val + leftHandSide_.ToString() + " ";
			}
			
			switch (type_) 
			{
			case ComparisonType.APPROX:
				val += "~~ ";
				break;
			case ComparisonType.EQ:
				val += "== ";
				break;
			case ComparisonType.GE:
				val += ">= ";
				break;
			case ComparisonType.GT:
				val += "> ";
				break;
			case ComparisonType.LE:
				val += "<= ";
				break;
			case ComparisonType.LT:
				val += "< ";
				break;
			case ComparisonType.NAPPROX:
				val += "!~ ";
				break;
			case ComparisonType.NEQ:
				val += "!= ";
				break;
			case ComparisonType.NO_OP:
				val += "?= ";
				break;
			}
			
			if (rightHandSide_ != null) 
			{
				val = val + rightHandSide_.ToString();
			}
			
			return val;
		}
		
		#endregion
	}
}
