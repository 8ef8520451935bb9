/*
 * Turns a compact text notation back into a MathML document using a shift-reduce parser.
 * compactDecodeImpl reads the string one character at a time through nextChar. It pushes tag
 * operators and leaf nodes onto two parallel stacks with push, and calls reduce after each operand
 * or closing brace so that finished elements collapse into single operands. Tag codes, arities and
 * character classes come from CompactCommon, which the constructor initialises first. The operands
 * left at the end become the children of one math element. Parse state lives in fields that each
 * call resets, so an instance can run only one decode at a time.
 */
using System;

namespace com.belrabex.util.xml
{
	public class CompactDecode
	{
		/// <summary>
		/// Two stacks that push and pop keep at the same height. Each entry is an operator
		/// (OPERATOR_MARK here and the tag name in operators) or an operand (the node here and
		/// OPERANT_MARK in operators).
		/// </summary>
		private com.belrabex.std.Array<com.belrabex.std.Xml> operants;
		private com.belrabex.std.Array<System.String> operators;
		/// <summary>
		/// Sentinel compared by reference and never added to the output. It is a separate document
		/// object, so no node the parser creates can equal it.
		/// </summary>
		private com.belrabex.std.Xml OPERATOR_MARK;
		/// <summary>
		/// Placeholder in the operators stack for operand entries; lastOperatorPos skips entries
		/// equal to it.
		/// </summary>
		private System.String OPERANT_MARK;
		private int strPos;
		private int strLength;
		/// <summary>
		/// Current character code, or -1 once the input is used up.
		/// </summary>
		private int c;
		private System.String str;
		public CompactDecode()
		{
			com.belrabex.util.xml.CompactCommon.staticInit();
			OPERATOR_MARK = com.belrabex.std.Xml.createDocument();
			OPERANT_MARK = "";
		}
		public com.belrabex.std.Xml compactDecode(System.String str)
		{
			return compactDecodeImpl(str);
		}
		private com.belrabex.std.Xml compactDecodeImpl(System.String str)
		{
			operants = new com.belrabex.std.Array<com.belrabex.std.Xml>();
			operators = new com.belrabex.std.Array<System.String>();
			com.belrabex.std.Xml doc = com.belrabex.std.Xml.createDocument();
			bool tokenTagPending = false;
			strPos = 0;
			c = 0;
			this.str = str;
			strLength = this.str.Length;
			nextChar();
			System.String tag;
			int first;
			System.String arity;
			bool hasElement;
			int pos;
			System.String text;
			System.String number;
			while (!(c == -1))
			{
				// A backslash starts a tag code. The code is one character, or two characters when
				// the first is a lowercase letter from a to z.
				if (c == 92)
				{
					nextChar();
					if (c >= 97 && c <= 122)
					{
						first = c;
						nextChar();
						tag = com.belrabex.util.xml.CompactCommon.decodeTag(com.belrabex.std.Std.fromCharCode(first) + com.belrabex.std.Std.fromCharCode(c));
					}
					else
					{
						tag = com.belrabex.util.xml.CompactCommon.decodeTag(com.belrabex.std.Std.fromCharCode(c));
					}
					nextChar();
					arity = com.belrabex.util.xml.CompactCommon.args(tag);
					// Arity "0" makes an empty element straight away. Arity "T" marks a token tag
					// that takes the next token or braced text as its content. Any other arity
					// leaves the operator waiting for reduce to gather its arguments.
					if (arity.Equals("0"))
					{
						push(doc.createElement(tag), OPERANT_MARK);
						reduce(doc);
					}
					else
					{
						if (arity.Equals("T"))
						{
							push(OPERATOR_MARK, tag);
							tokenTagPending = true;
						}
						else
						{
							push(OPERATOR_MARK, tag);
						}
					}
				}
				else
				{
					// An opening brace first decides what element the group becomes. After a tag
					// whose arity ends in "+" or is "T", the group fills that tag directly. A
					// group opened inside an mtable's braces becomes an mtr, and one inside an
					// mtr's braces becomes an mtd. Every other group is wrapped in a new mrow.
					if (c == 123)
					{
						hasElement = false;
						if (operators.Length > 0)
						{
							pos = lastOperatorPos();
							if (!(pos < 0))
							{
								tag = operators[pos];
								arity = com.belrabex.util.xml.CompactCommon.args(tag);
								if ((arity != null) && (arity.EndsWith("+") || arity.Equals("T")))
								{
									hasElement = true;
								}
								else
								{
									if (pos > 0)
									{
										if (tag.Equals("{"))
										{
											tag = operators[pos - 1];
											if (tag.Equals("mtable"))
											{
												hasElement = true;
												push(OPERATOR_MARK, "mtr");
											}
											else
											{
												if (tag.Equals("mtr"))
												{
													hasElement = true;
													push(OPERATOR_MARK, "mtd");
												}
											}
										}
									}
								}
							}
						}
						if (!hasElement)
						{
							push(OPERATOR_MARK, "mrow");
						}
						push(OPERATOR_MARK, "{");
						nextChar();
					}
					else
					{
						if (c == 125)
						{
							push(OPERATOR_MARK, "}");
							nextChar();
							reduce(doc);
						}
						else
						{
							// The braced argument of a token tag is raw text up to the next
							// closing brace, with no nesting. The "{" entry is popped so the text
							// lands directly on the token tag, and the closing brace is skipped.
							// Input that ends before the brace makes nextChar throw "End of
							// string".
							if (tokenTagPending && operators.peek().Equals("{"))
							{
								text = "";
								do 
								{
									text += com.belrabex.std.Std.fromCharCode(c);
									nextChar();
								}
								while (!(c == 125));
								pop();
								tokenTagPending = false;
								push(doc.createPCData(text), OPERANT_MARK);
								nextChar();
								reduce(doc);
							}
							else
							{
								// A run of digits is one number, so "42" gives a single mn with
								// text 42. After a token tag the digits go straight into that tag
								// instead of an mn.
								if (com.belrabex.util.xml.CompactCommon.isDigit(c))
								{
									number = "";
									do 
									{
										number += com.belrabex.std.Std.fromCharCode(c);
										nextChar();
									}
									while (com.belrabex.util.xml.CompactCommon.isDigit(c));
									if (!tokenTagPending)
									{
										push(OPERATOR_MARK, "mn");
									}
									else
									{
										tokenTagPending = false;
									}
									push(doc.createPCData(number), OPERANT_MARK);
									reduce(doc);
								}
								else
								{
									// Letters are taken one at a time, so "ab" gives two mi
									// elements.
									if (com.belrabex.util.xml.CompactCommon.isLetter(c))
									{
										if (!tokenTagPending)
										{
											push(OPERATOR_MARK, "mi");
										}
										else
										{
											tokenTagPending = false;
										}
										push(doc.createPCData(com.belrabex.std.Std.fromCharCode(c)), OPERANT_MARK);
										nextChar();
										reduce(doc);
									}
									else
									{
										// While a token tag is waiting, any character is accepted
										// as its single-character content.
										if (com.belrabex.util.xml.CompactCommon.isOperator(c) || tokenTagPending)
										{
											if (!tokenTagPending)
											{
												push(OPERATOR_MARK, "mo");
											}
											else
											{
												tokenTagPending = false;
											}
											push(doc.createPCData(com.belrabex.std.Std.fromCharCode(c)), OPERANT_MARK);
											nextChar();
											reduce(doc);
										}
										else
										{
											throw new com.belrabex.std.Error("Unknown character: " + com.belrabex.std.Std.fromCharCode(c));
										}
									}
								}
							}
						}
					}
				}
			}
			// An operator left on the stack means a tag never got all its arguments or a brace was
			// never closed.
			int m = 0;
			int n = operants.Length;
			com.belrabex.std.Xml math = doc.createElement("math");
			{
				m = 0;
				while (m < n)
				{
					if (operants[m] == OPERATOR_MARK)
					{
						throw new com.belrabex.std.Error("Missing arguments.");
					}
					math.addChild(operants[m]);
					m++;
				}
			}
			doc.addChild(math);
			return doc;
		}
		/// <summary>
		/// Pushes one entry onto both stacks. Callers pass either OPERATOR_MARK with a tag, or a
		/// node with OPERANT_MARK.
		/// </summary>
		public void push(com.belrabex.std.Xml operant, System.String op)
		{
			operants.push(operant);
			operators.push(op);
		}
		/// <summary>
		/// Repeats reductions until reduceImpl reports none, so one operand can complete several
		/// nested tags in a row.
		/// </summary>
		public void reduce(com.belrabex.std.Xml doc)
		{
			while (reduceImpl(doc))
			{
				;
			}
		}
		/// <summary>
		/// Tries one reduction on the topmost operator entry and returns true if the stacks
		/// changed.
		/// </summary>
		public bool reduceImpl(com.belrabex.std.Xml doc)
		{
			System.String op = lastOperator();
			if (op == null)
			{
				return false;
			}
			int size;
			int count;
			com.belrabex.std.Xml operant;
			com.belrabex.std.Xml element;
			int i;
			// Pops the brace, then counts the operands above the nearest operator entry. That
			// entry must be "{" with the group's tag beneath it. For entries mrow, {, x, y, }, the
			// pop leaves size 4 and count 2. operators[1] is "{" and operators[0] gives mrow. x
			// and y become its children, four entries are popped, and the mrow is pushed as an
			// operand.
			if (op.Equals("}"))
			{
				pop();
				size = operants.Length;
				count = 0;
				while (!(size - count - 1 < 0))
				{
					operant = operants[size - count - 1];
					if (operant == OPERATOR_MARK)
					{
						break;
					}
					count++;
				}
				if (size - count - 2 < 0 || !operators[size - count - 1].Equals("{"))
				{
					throw new com.belrabex.std.Error("Unmatched closing brace.");
				}
				op = operators[size - count - 2];
				element = doc.createElement(op);
				{
					i = 0;
					while (i < count)
					{
						operant = operants[size - count + i];
						element.addChild(operant);
						i++;
					}
				}
				{
					i = 0;
					while (i < count + 2)
					{
						pop();
						i++;
					}
				}
				push(element, OPERANT_MARK);
				return true;
			}
			System.String arity = com.belrabex.util.xml.CompactCommon.args(op);
			if (arity != null)
			{
				com.belrabex.std.Xml child;
				com.belrabex.std.Xml node;
				// Token and variable-child tags take the single operand on top. If the top entry
				// is still an operator, the tag keeps waiting.
				if (arity.Equals("T") || arity.EndsWith("+"))
				{
					child = peekOperant();
					if (child == OPERATOR_MARK)
					{
						return false;
					}
					pop();
					pop();
					node = doc.createElement(op);
					node.addChild(child);
					push(node, OPERANT_MARK);
					return true;
				}
				else
				{
					// With a fixed arity n, the top n entries must all be operands, and the entry
					// under them is popped as the operator. With arity "2" and entries t, a, b,
					// size is 3 and first is 1. a and b become children of t, and three entries
					// are popped.
					count = com.belrabex.std.Std.parseInt(arity);
					size = operators.Length;
					if (!(size - count < 0))
					{
						int first = size - count;
						{
							i = 0;
							while (i < count)
							{
								com.belrabex.std.Xml argument = operants[first + i];
								if (argument == OPERATOR_MARK)
								{
									return false;
								}
								i++;
							}
						}
						node = doc.createElement(op);
						{
							i = 0;
							while (i < count)
							{
								node.addChild(operants[first + i]);
								i++;
							}
						}
						{
							i = 0;
							while (i < count + 1)
							{
								pop();
								i++;
							}
						}
						push(node, OPERANT_MARK);
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			else
			{
				return false;
			}
		}
		private void pop()
		{
			operants.pop();
			operators.pop();
		}
		private com.belrabex.std.Xml peekOperant()
		{
			return operants.peek();
		}
		private System.String lastOperator()
		{
			int pos = lastOperatorPos();
			if (!(pos < 0))
			{
				return operators[pos];
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// Index of the topmost operator entry, or -1 when the stacks hold only operands or are
		/// empty.
		/// </summary>
		private int lastOperatorPos()
		{
			int pos = operators.Length - 1;
			while (!(pos < 0))
			{
				System.String op = operators[pos];
				if (!op.Equals(OPERANT_MARK))
				{
					return pos;
				}
				pos--;
			}
			return pos;
		}
		/// <summary>
		/// Calling this again after c has become -1 throws, which ends unterminated brace text with
		/// an error.
		/// </summary>
		public void nextChar()
		{
			if (c == -1)
			{
				throw new com.belrabex.std.Error("End of string");
			}
			if (strPos < strLength)
			{
				c = str[strPos];
				strPos++;
			}
			else
			{
				c = -1;
			}
		}
	}
}
