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
			com.belrabex.std.Xml a = com.belrabex.std.Xml.createDocument();
			bool b = false;
			strPos = 0;
			c = 0;
			this.str = str;
			strLength = this.str.Length;
			nextChar();
			System.String d;
			int e;
			System.String f;
			bool g;
			int h;
			System.String i;
			System.String l;
			while (!(c == -1))
			{
				if (c == 92)
				{
					nextChar();
					if (c >= 97 && c <= 122)
					{
						e = c;
						nextChar();
						d = com.belrabex.util.xml.CompactCommon.decodeTag(com.belrabex.std.Std.fromCharCode(e) + com.belrabex.std.Std.fromCharCode(c));
					}
					else
					{
						d = com.belrabex.util.xml.CompactCommon.decodeTag(com.belrabex.std.Std.fromCharCode(c));
					}
					nextChar();
					f = com.belrabex.util.xml.CompactCommon.args(d);
					if (f.Equals("0"))
					{
						push(a.createElement(d), OPERANT_MARK);
						reduce(a);
					}
					else
					{
						if (f.Equals("T"))
						{
							push(OPERATOR_MARK, d);
							b = true;
						}
						else
						{
							push(OPERATOR_MARK, d);
						}
					}
				}
				else
				{
					if (c == 123)
					{
						g = false;
						if (operators.Length > 0)
						{
							h = lastOperatorPos();
							if (!(h < 0))
							{
								d = operators[h];
								f = com.belrabex.util.xml.CompactCommon.args(d);
								if ((f != null) && (f.EndsWith("+") || f.Equals("T")))
								{
									g = true;
								}
								else
								{
									if (h > 0)
									{
										if (d.Equals("{"))
										{
											d = operators[h - 1];
											if (d.Equals("mtable"))
											{
												g = true;
												push(OPERATOR_MARK, "mtr");
											}
											else
											{
												if (d.Equals("mtr"))
												{
													g = true;
													push(OPERATOR_MARK, "mtd");
												}
											}
										}
									}
								}
							}
						}
						if (!g)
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
							reduce(a);
						}
						else
						{
							if (b && operators.peek().Equals("{"))
							{
								i = "";
								do 
								{
									i += com.belrabex.std.Std.fromCharCode(c);
									nextChar();
								}
								while (!(c == 125));
								pop();
								b = false;
								push(a.createPCData(i), OPERANT_MARK);
								nextChar();
								reduce(a);
							}
							else
							{
								if (com.belrabex.util.xml.CompactCommon.isDigit(c))
								{
									l = "";
									do 
									{
										l += com.belrabex.std.Std.fromCharCode(c);
										nextChar();
									}
									while (com.belrabex.util.xml.CompactCommon.isDigit(c));
									if (!b)
									{
										push(OPERATOR_MARK, "mn");
									}
									else
									{
										b = false;
									}
									push(a.createPCData(l), OPERANT_MARK);
									reduce(a);
								}
								else
								{
									if (com.belrabex.util.xml.CompactCommon.isLetter(c))
									{
										if (!b)
										{
											push(OPERATOR_MARK, "mi");
										}
										else
										{
											b = false;
										}
										push(a.createPCData(com.belrabex.std.Std.fromCharCode(c)), OPERANT_MARK);
										nextChar();
										reduce(a);
									}
									else
									{
										if (com.belrabex.util.xml.CompactCommon.isOperator(c) || b)
										{
											if (!b)
											{
												push(OPERATOR_MARK, "mo");
											}
											else
											{
												b = false;
											}
											push(a.createPCData(com.belrabex.std.Std.fromCharCode(c)), OPERANT_MARK);
											nextChar();
											reduce(a);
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
			com.belrabex.std.Xml o = a.createElement("math");
			{
				m = 0;
				while (m < n)
				{
					if (operants[m] == OPERATOR_MARK)
					{
						throw new com.belrabex.std.Error("Missing arguments.");
					}
					o.addChild(operants[m]);
					m++;
				}
			}
			a.addChild(o);
			return a;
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
			System.String a = lastOperator();
			if (a == null)
			{
				return false;
			}
			int b;
			int d;
			com.belrabex.std.Xml e;
			com.belrabex.std.Xml f;
			int g;
			if (a.Equals("}"))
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
				a = operators[b - d - 2];
				f = doc.createElement(a);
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
			System.String h = com.belrabex.util.xml.CompactCommon.args(a);
			if (h != null)
			{
				com.belrabex.std.Xml i;
				com.belrabex.std.Xml l;
				if (h.Equals("T") || h.EndsWith("+"))
				{
					i = peekOperant();
					if (i == OPERATOR_MARK)
					{
						return false;
					}
					pop();
					pop();
					l = doc.createElement(a);
					l.addChild(i);
					push(l, OPERANT_MARK);
					return true;
				}
				else
				{
					d = com.belrabex.std.Std.parseInt(h);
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
						l = doc.createElement(a);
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
