using System;

namespace com.belrabex.util.xml
{
	public class CompactDecode
	{
		private com.belrabex.std.Array<com.belrabex.std.Xml> operants;
		private com.belrabex.std.Array<System.String> operators;
		private com.belrabex.std.Xml OPERATOR_MARK;
		private System.String OPERANT_MARK;
		private int strPos;
		private int strLength;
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
		public void push(com.belrabex.std.Xml operant, System.String op)
		{
			operants.push(operant);
			operators.push(op);
		}
		public void reduce(com.belrabex.std.Xml doc)
		{
			while (reduceImpl(doc))
			{
				;
			}
		}
		public bool reduceImpl(com.belrabex.std.Xml doc)
		{
			System.String op = lastOperator();
			if (op == null)
			{
				return false;
			}
			int b;
			int d;
			com.belrabex.std.Xml e;
			com.belrabex.std.Xml f;
			int g;
			if (op.Equals("}"))
			{
				pop();
				b = operants.Length;
				d = 0;
				while (!(b - d - 1 < 0))
				{
					e = operants[b - d - 1];
					if (e == OPERATOR_MARK)
					{
						break;
					}
					d++;
				}
				if (b - d - 2 < 0 || !operators[b - d - 1].Equals("{"))
				{
					throw new com.belrabex.std.Error("Unmatched closing brace.");
				}
				op = operators[b - d - 2];
				f = doc.createElement(op);
				{
					g = 0;
					while (g < d)
					{
						e = operants[b - d + g];
						f.addChild(e);
						g++;
					}
				}
				{
					g = 0;
					while (g < d + 2)
					{
						pop();
						g++;
					}
				}
				push(f, OPERANT_MARK);
				return true;
			}
			System.String arity = com.belrabex.util.xml.CompactCommon.args(op);
			if (arity != null)
			{
				com.belrabex.std.Xml i;
				com.belrabex.std.Xml l;
				if (arity.Equals("T") || arity.EndsWith("+"))
				{
					i = peekOperant();
					if (i == OPERATOR_MARK)
					{
						return false;
					}
					pop();
					pop();
					l = doc.createElement(op);
					l.addChild(i);
					push(l, OPERANT_MARK);
					return true;
				}
				else
				{
					d = com.belrabex.std.Std.parseInt(arity);
					b = operators.Length;
					if (!(b - d < 0))
					{
						int m = b - d;
						{
							g = 0;
							while (g < d)
							{
								com.belrabex.std.Xml n = operants[m + g];
								if (n == OPERATOR_MARK)
								{
									return false;
								}
								g++;
							}
						}
						l = doc.createElement(op);
						{
							g = 0;
							while (g < d)
							{
								l.addChild(operants[m + g]);
								g++;
							}
						}
						{
							g = 0;
							while (g < d + 1)
							{
								pop();
								g++;
							}
						}
						push(l, OPERANT_MARK);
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
			int a = lastOperatorPos();
			if (!(a < 0))
			{
				return operators[a];
			}
			else
			{
				return null;
			}
		}
		private int lastOperatorPos()
		{
			int a = operators.Length - 1;
			while (!(a < 0))
			{
				System.String b = operators[a];
				if (!b.Equals(OPERANT_MARK))
				{
					return a;
				}
				a--;
			}
			return a;
		}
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
