#region Using Directives

using System;

using RAIN.Action;

using UnityEngine;
using Math = System.Math;

#endregion

namespace RAIN.Belief
{
	//==============================================================================	
	//
	//		Expression

	//	ExpressionDef ==> 
	//		ExpressionElement
	//		| ExpressionElement BinaryOperator ExpressionElement
	//
	//	ExpressionElement ==>
	//		Variable
	//		| Primitive
	//		| (Expression)
	//
	//	BinaryOperator ==>
	//		* | / | + | -
	//
	//	Variable ==>
	//		'[a-zA-Z_][a-zA-Z0-9_]*'
	//
	//	Primitive ==>
	//		't' 
	//		| ScalarConstant
	//
	//	ScalarConstant ==>
	//		'[0-9]+'
	//
	//==============================================================================
	
	[Serializable]
	public class Expression 
	{
		public enum OperatorType 
		{
			PLUS,
			MINUS,
			TIMES,
			DIVIDEDBY,
			NO_OP
		}
	
		//  InternalType is used internally to determine what type of Expression this Expression should evaluate to.	
		internal enum InternalType 
		{
			CONSTANT,
			VARIABLE,
			COMPLEX,
			TIME,
			INVALID
		};

		#region Internal Members

		[SerializeField]
		private string expressionAsEntered_;

		[SerializeField]
		private InternalType type_;
		[SerializeField]
		private float constant_;
		[SerializeField]
		private string variableName_;
		[SerializeField]
		private Expression leftHandSide_;
		[SerializeField]
		private Expression rightHandSide_;
		[SerializeField]
		private OperatorType operator_;
		
		//  If the Expression contains an operator, then isolated_ determines whether parenthesis should be used when printing.
		[SerializeField]
		private bool isolated_ = true;

		#endregion

		#region Private Functions

		private float ApplyOperator(float LHS, OperatorType opType, float RHS)
		{
			switch (opType) 
			{
			case OperatorType.DIVIDEDBY:
				if (Mathf.Approximately(RHS, 0))
				{
					return float.NaN;
				}
				return LHS / RHS;
			case OperatorType.MINUS:
				return LHS - RHS;
			case OperatorType.NO_OP:
				return LHS;
			case OperatorType.PLUS:
				return LHS + RHS;
			case OperatorType.TIMES:
				return LHS * RHS;
			default:
				return LHS;
			}
		}
		
		//	Evaluate a variable by looking up its value in the action context.
		private float EvaluateVariable(ActionContext actionContext)
		{
			return actionContext.GetContextItem<float>(variableName_);			
		}
		
		//	We've got a complex Expression, and we've already taken care of the simple cases.
		private float EvaluateComplex(float deltaTime, ActionContext actionContext) 
		{
			float LHS = 0.0f;
			float RHS = 0.0f;
			if (leftHandSide_ != null) 
			{
				LHS = leftHandSide_.Evaluate(deltaTime, actionContext);
			}
			if (rightHandSide_ != null) 
			{
				RHS = rightHandSide_.Evaluate(deltaTime, actionContext);
			}
			return ApplyOperator(LHS, operator_, RHS);
		}

		#endregion

		#region Constructors
		
		//	Default Constructor - Construct an Expression without a definition.
		public Expression() 
		{
			Clear();
		}
		
		#endregion

		#region Public Interface

		public bool IsConstant
		{
			get { return (type_ == InternalType.CONSTANT); }
		}
		
		public bool IsVariable
		{
			get { return (type_ == InternalType.VARIABLE); }
		}
		
		public bool IsComplex
		{
			get { return (type_ == InternalType.COMPLEX); }
		}
		
		public bool IsTime
		{
			get { return (type_ == InternalType.TIME); }
		}

		public bool IsValid
		{
			get { return (type_ != InternalType.INVALID); }
		}

		public string VariableName
		{
			get { return (IsVariable) ? variableName_ : null; }
		}
		
		/*!
		 * \brief Clears this Expression down to invalid.
		 */
		public void Clear() 
		{
			type_ = InternalType.INVALID;
			constant_ = 1;
			variableName_ = null;
			leftHandSide_ = null;
			rightHandSide_ = null;
			operator_ = OperatorType.NO_OP;
			expressionAsEntered_ = null;
		}

		public string ExpressionAsEntered
		{
			get { return expressionAsEntered_; }
			set { expressionAsEntered_ = value; }
		}

		public void RenameVariable(string originalName, string newName)
		{
			if (type_ == InternalType.VARIABLE)
			{
				if (variableName_ == originalName)
					variableName_ = newName;
			}
			else if (type_ == InternalType.COMPLEX)
			{
				if (leftHandSide_ != null)
					leftHandSide_.RenameVariable(originalName, newName);
				if (rightHandSide_ != null)
					rightHandSide_.RenameVariable(originalName, newName);
			}
		}

		/*!
		 * \brief Set this Expression as a scalar constant value.
		 * \param k The value of the scalar constant.
		 */
		public void SetConstant(float k) 
		{
			Clear();
			type_ = InternalType.CONSTANT;
			constant_ = k;
		}

		/*!
		 * \brief Set this Expression as a variable.
		 * \param variable The name of the variable to use.
		 */
		public void SetVariable(string variable) 
		{
			Clear();
			type_ = InternalType.VARIABLE;
			variableName_ = variable;
		}
		
		/*!
		 * \brief Set this Expression as a time expression.
		 */
		public void SetTimeExpression() 
		{
			Clear();
			type_ = InternalType.TIME;
		}
		
		/*!
		 * \brief Set this Expression as invalid.
		 */
		public void SetInvalid() 
		{
			Clear();
		}
		
		/*!
		 * \brief Set the operator and left and right hand expressions.
		 * \param expr1 LHS sub expression.
		 * \param operatorType The type of operator used.
		 * \param expr2 RHS sub expression.
		 */	
		public void SetExpression(Expression expr1, OperatorType operatorType, Expression expr2, bool isAtomic)
		{
			if (expr1 == this || expr2 == this)
				throw new Exception("Invalid Recursive Expression");

			leftHandSide_ = expr1;
			rightHandSide_ = expr2;
			operator_ = operatorType;
			type_ = InternalType.COMPLEX;
			isolated_ = isAtomic;
		}
		
		/*!
		 * \overload float Evaluate(float deltaTime, ActionContext actionContext)
		 * \brief Returns the value of this Expression given the specified delta time 
		 * 	as a variable value, and the given action context for variable lookup.
		 * \param deltaTime The value for delta time, to the captured variable 't'.
		 * \param actionContext The action context to use in retrieving values for variables.
		 * \return The result of the Expression given the arguments.
		 */
		public float Evaluate(float deltaTime, ActionContext actionContext) 
		{
			// Filter out Expressions that are invalid, and choose which evaluation case to use.
			if (type_ == InternalType.INVALID) 
			{
				return float.NaN;
			}
			else if (type_ == InternalType.CONSTANT)
			{
				return constant_;
			}
			else if (type_ == InternalType.TIME)
			{
				return deltaTime;
			}
			else if (type_ == InternalType.VARIABLE)
			{
				return EvaluateVariable(actionContext);
			}

			// Finally evaluate a complex expression.
			return EvaluateComplex(deltaTime, actionContext);
		}

		/*!
		* \overload float Evaluate(float deltaTime, float minValue, float maxValue, ActionContext actionContext)
		* \brief Returns the value of this Expression given the specified delta time 
		* 	as a variable value, and the given action context for variable lookup, with the result 
		* 	clamped between a min and max value.
		* \param deltaTime The value for delta time, to the captured variable 't'.
		* \param minValue The lower clamp value.
		* \param maxValue The upper clamp value.
		* \param actionContext The action context to use in retrieving values for variables.
		* \return The result of the Expression given the arguments.
		*/
		public float Evaluate(float deltaTime, float minValue, float maxValue, ActionContext actionContext)
		{
			float result = Evaluate(deltaTime, actionContext);
			return Mathf.Min(Mathf.Max(result, minValue), maxValue);
		}
		
		/*!
		 * \brief Fix operator precedence for binaries with mixed operators, and no isolation.
		 */
		public void FixOperatorPrecedence() 
		{
			// If this binary is atomic, don't try to fix any operators.
			// Finally, if this isn't a complex expression then don't bother trying.
			if (type_ == InternalType.COMPLEX && !isolated_) 
			{
				// Make sure that both the left and right hand sides are set, and that the right hand side is not atomic.
				if (leftHandSide_ != null && rightHandSide_ != null && (rightHandSide_.isolated_ == false)) 
				{
					// If the right hand side uses an additive operator, or one of the same precedence as this op
					// (a chain such as 8 / 4 / 2 is evaluated from the left), then we can proceed.
					if (rightHandSide_.operator_ == OperatorType.MINUS || rightHandSide_.operator_ == OperatorType.PLUS ||
						operator_ == OperatorType.TIMES || operator_ == OperatorType.DIVIDEDBY) 
					{
						// Take the left hand subexpression of the right hand complex subexpression, and combine it with this 
						// op, as a new left hand side subexpression. 
						Expression newSubexpression = new Expression();
						newSubexpression.SetExpression(leftHandSide_, operator_, rightHandSide_.leftHandSide_, false);
						newSubexpression.FixOperatorPrecedence();

						// Reassign this binary by swapping the operators, and copying the LHS and RHS.
						this.operator_ = rightHandSide_.operator_;
						this.rightHandSide_ = rightHandSide_.rightHandSide_;
						this.leftHandSide_ = newSubexpression;
					}
				}
			}
		}

		public void SetAtomic(bool isAtomic)
		{
			isolated_ = isAtomic;
		}
		
		/*!
		 * \brief Returns this Expression and all its sub expressions as a string.
		 */
		public override string ToString() 
		{
			// Go through the various expression cases and print out the expression appropriately.
			if (type_ == InternalType.CONSTANT) 
			{
				return (constant_.ToString());
			} 
			else if (type_ == InternalType.TIME) 
			{
				return ("t");
			} 
			else if (type_ == InternalType.VARIABLE) 
			{
				return (variableName_);
			} 
			else if (type_ == InternalType.COMPLEX) 
			{
				string val = "";
				if (isolated_) 
				{
					val = "(";
				}
				if (leftHandSide_ != null) 
				{
					val = val + leftHandSide_.ToString() + " ";
				}
				
				switch (operator_) 
				{
				case OperatorType.DIVIDEDBY:
					val += "/ ";
					break;
				case OperatorType.TIMES:
					val += "* ";
					break;
				case OperatorType.PLUS:
					val += "+ ";
					break;
				case OperatorType.MINUS:
					val += "- ";
					break;
				case OperatorType.NO_OP:
					val += "?? ";
					break; 
				}
				
				if (rightHandSide_ != null) 
				{
					val = val + rightHandSide_.ToString();
				}
				if (isolated_) 
				{
					val += ")";
				}
				
				return val;
			}
			else 
			{
				return null;
			}
		}
		#endregion
	}
}
