/*
 * Arbitrary-precision signed integers, each stored as a sign of -1, 0 or 1 plus a little-endian
 * array of base-16 digits, with zero kept as sign 0 and no digits. Addition and subtraction both
 * go through addSign, which compares magnitudes and hands the larger one to addImpl or subImpl.
 * Multiplication and long division share the in-place helper multAddTo, which adds a multiple of
 * another number's digits at a digit offset. Powers, modular powers, shifts, radix conversion in
 * both directions and the self-check in test are built on these operations. Most operations return
 * new instances, but addSign can return one of its operands, so a result may be the same object as
 * an input.
 */
using System;


namespace com.belrabex.util.math {
    /// <summary>
    /// The magnitude comparisons treat digits[len-1] as the most significant digit, and every digit
    /// loop stops at len rather than at the array length.
    /// </summary>
    public class LargeInteger {
        /// <summary>
        /// Digit base, 1 &lt;&lt; bits = 16; every stored digit lies in 0..maxDigit-1.
        /// </summary>
        private int maxDigit;
        /// <summary>
        /// Magnitude digits, least significant first: 300 is stored as {12, 2, 1} because 12 + 2*16
        /// + 1*256 = 300.
        /// </summary>
        private int[] digits;
        /// <summary>
        /// Number of digits in use; after leading zeros are trimmed it can be smaller than
        /// digits.Length.
        /// </summary>
        private int len;
        private int sign;
        /// <summary>
        /// Bits per digit; power and bitLength also read it to step through binary positions.
        /// </summary>
        private int bits = 4;
        
        /// <summary>
        /// Leaves digits null and len 0; callers set both through initializeDigits before use.
        /// </summary>
        public LargeInteger () {
            maxDigit = 1 << bits;
            digits = null;
            len = 0;
            sign = 0;
        }
        
        public static LargeInteger newLargeInteger2 (string s) {
            return newLargeInteger3 (s, 10);
        }

        /// <summary>
        /// Splits the absolute value into base-16 digits in two passes: the first counts them, the
        /// second fills them lowest first.
        /// </summary>
        public static LargeInteger newLargeInteger (int x) {
            if (x == 0) 
                return getZero();

            LargeInteger u = new LargeInteger ();
            if (x < 0) {
                u.sign = -1;  
                x = -x;
            } else 
                u.sign = 1;

            int y = x;
            int len2 = 0;
            // For 300 the quotients are 18, 1, 0, so len2 ends at 3.
            while (y > 0) {
                len2++;
                y /= u.maxDigit;
            }
            u.initializeDigits (len2);

            y = x;
            int cont = 0;
            // 300 % 16 = 12, then 18 % 16 = 2, then 1, giving {12, 2, 1}.
            while (cont < len2) {
                u.digits[cont] = y % u.maxDigit;
                y /= u.maxDigit;
                cont++;
            }

            return u;
        }

        public LargeInteger add (LargeInteger x) {
            return addSign (x, 1);
        }

        /// <summary>
        /// Computes this + s*x, so s = -1 gives subtraction. When the effective signs agree the
        /// magnitudes are added; otherwise the smaller magnitude is taken from the larger and the
        /// result gets the sign of the larger term.
        /// </summary>
        public LargeInteger addSign (LargeInteger x, int s) {
            // Zero on the left returns x itself or a negated copy, not a fresh value.
            if (sign == 0) {
                if (s > 0)
                    return x;
                LargeInteger n = x.cloneInteger ();
                n.sign = -x.sign;
                return n;
            }
            if (x.sign == 0) 
                return this;
            LargeInteger z;    
            // The magnitude comparison also picks which operand drives addImpl or subImpl, since
            // both loop over the receiver's digits and need it to be at least as long.
            int k = greatedDigitsImpl (x);
            if (sign == s*x.sign) {
                if (k > 0) 
                    z = addImpl (x);
                else 
                    z = x.addImpl (this);
                z.sign = sign;
                return z;
            } else {
                // Equal magnitudes with opposite effective signs cancel exactly.
                if (k == 0) 
                    return getZero();

                if (k > 0) {
                    z = subImpl (x);
                    z.sign = sign;
                    return z;
                }

                z = x.subImpl (this);
                // x is larger here, so the result takes x's effective sign: for 3 - 5, s*x.sign is
                // -1.
                z.sign = s*x.sign;
                return z;	
            }
        }

        public static LargeInteger getZero() {
            LargeInteger y = new LargeInteger ();
            y.initializeDigits (0);
            y.sign = 0; 
            return y;
        }

        public LargeInteger sub (LargeInteger x) {
            return addSign (x, -1);
        }

        /// <summary>
        /// Adds magnitudes; requires len &gt;= x.len, with x's missing high digits read as zero.
        /// One extra digit is reserved for the final carry.
        /// </summary>
        private LargeInteger addImpl (LargeInteger x) {
            LargeInteger z = new LargeInteger ();
            z.initializeDigits (len + 1);
                    
            int carry = 0;
            int d, stop;
            for (stop=0; stop<len; stop++) {
                if (stop < x.len)
                    d = x.digits[stop];
                else
                    d = 0;

                int temp = digits[stop] + d + carry;
                // Two digits below 16 plus a carry of at most 1 reach at most 31, so one
                // subtraction of 16 suffices: {15} + {1} gives digit 0 with carry 1, so {0, 1},
                // which is 16.
                if (temp >= maxDigit) {
                    temp -= maxDigit;
                    carry = 1;
                } else {
                    carry = 0;
                }
                z.digits[stop] = temp;
            }

            if (carry > 0) {
                z.digits[stop] = carry;
                stop++;
            }
            z.len = stop;
            return z;
        }

        /// <summary>
        /// Subtracts magnitudes; requires |this| &gt;= |x| so no borrow leaves the top digit.
        /// </summary>
        private LargeInteger subImpl (LargeInteger x) {
            LargeInteger z = new LargeInteger ();
            z.initializeDigits (len);

            int carry = 0;
            int d;
            int stop;
            for (stop = 0; stop < len; ++stop ) {

                if( stop < x.len )
                    d = x.digits[stop];
                else 
                    d = 0;

                int temp = digits[stop] - d + carry;
                // For 16 - 1, {0, 1} minus {1}: the low digit 0 - 1 = -1 becomes 15 with borrow
                // -1, and the high digit becomes 1 - 0 - 1 = 0.
                if (temp < 0) {
                    temp += maxDigit;
                    carry = -1;
                } else {
                    carry = 0;
                }

                z.digits[stop] = temp;
            }

            // Drops high zeros left by the subtraction, so the {15, 0} above ends with len 1.
            while (stop > 0 && z.digits[stop-1] == 0) {
                stop--;
            }
            z.len = stop;
            return z;
        }

        /// <summary>
        /// Returns 1, -1 or 0 comparing magnitudes only; the longer digit count wins, which holds
        /// while neither has leading zero digits.
        /// </summary>
        private int greatedDigitsImpl (LargeInteger x) {
            if (len > x.len) {
                return 1;
            }

            if (len < x.len) {
                return -1;
            }

            int r = len-1;
            while (r>=0) {
                if (digits[r] > x.digits[r]) 
                    return 1;
                if (digits[r] < x.digits[r]) 
                    return -1;
                r--;
            }

            return 0;
        }

        public LargeInteger divide (LargeInteger x) {
            return division (x)[0];
        }

        /// <summary>
        /// Schoolbook long division in base 16 returning {quotient, remainder}. The quotient sign
        /// is the product of the signs and the remainder keeps this number's sign, so -7 / 2 gives
        /// -3 remainder -1.
        /// </summary>
        public LargeInteger[] division (LargeInteger x) {
            LargeInteger r = cloneInteger ();
            if (x.sign == 0){ 
                throw new com.belrabex.std.Error ("Division by zero");
            }   

            bool found;
            LargeInteger q = new LargeInteger ();
            q.sign = sign * x.sign;
            int toq = len - x.len + 1;
            // A divisor with more digits than the dividend gives quotient zero and the dividend
            // itself, not a copy, as remainder; a zero dividend also ends here.
            if (toq <= 0) {
                return pair (getZero(), this);
            }

            q.initializeDigits (toq);
            // i walks quotient digits from the top while xh marks the top digit of the window of r
            // being divided.
            int i = q.len - 1;
            int xh = len - 1;
            // lo is the divisor's top digit and c its top two digits as one number; c stays 0 for
            // a one-digit divisor, where only lo is used.
            int lo = x.digits[x.len-1];
            int c;
            if (x.len-2 >= 0) {
                c = lo * maxDigit + x.digits[x.len-2];
            } else {
                c = 0;
            }

            // t is the digit the previous step left just above the current window.
            int t = 0;

            while (i >= 0) {

                // Estimates the next quotient digit by dividing the window's leading digits by the
                // divisor's leading digits, rounding up; any excess is removed below.
                int ini = (t * maxDigit + r.digits[xh]) / lo; // ini >= q
                if (c != 0) {
                    double a = 0;
                    a = a + t * maxDigit * maxDigit;
                    a = a + r.digits[xh] * maxDigit;
                    a = a + r.digits[xh-1];
                    a = a / c;
                    ini = (int) Math.Ceiling (a);
                }

                if (ini >= maxDigit) 
                    ini = maxDigit - 1;

                // Subtracts ini times the divisor from r in place at the window's offset; false
                // means the borrow ran past r's top, so ini was too large and r holds a wrapped
                // negative value.
                found = r.multAddTo (-ini, xh-x.len+1, x);

                // Each retry lowers ini by one and adds the divisor back once; the loop stops when
                // the addition carries out of the top, which is when r is no longer negative.
                if (!found) {
                    do {
                        ini--;
                        found = r.multAddTo (1, xh - x.len+1, x);
                    } while (found);
                }
                // For 100 / 7, with 100 = {4, 6} and 7 = {7}: the first step estimates 6 / 7 = 0;
                // the second estimates (6*16 + 4) / 7 = 14, and subtracting 98 leaves {2, 0}, so q
                // is {14, 0} and the remainder 2.
                q.digits[i] = ini;
                t = r.digits[xh];
                xh--;
                // Drops cleared digits above the window so the next multAddTo detects a borrow
                // past the live top of the remainder.
                while (r.len-1 > xh && r.digits[r.len-1] == 0) 
                    r.len--;
                i--;
            }
            // The top quotient digit is often 0, as in the 100 / 7 case; both results are trimmed
            // and an empty one is replaced by getZero.
            while( q.len > 0 && q.digits[q.len-1] == 0 ) {
                q.len--;
            }
            while( r.len > 0 && r.digits[r.len-1] == 0 ) {
                r.len--;
            }

            if (q.len == 0) q = getZero();
            if (r.len == 0) r = getZero();


            return pair (q,r);
        }

        /// <summary>
        /// Deep copy with a fresh digit array, so in-place changes such as those in division leave
        /// the original untouched.
        /// </summary>
        private LargeInteger cloneInteger() {
            LargeInteger r = new LargeInteger();
            r.sign = sign;
            r.initializeDigits (len);
            int cont = 0;
            while (cont < r.len) {
                r.digits[cont] = digits[cont];
                cont++;
            }

            return r;
        }

        private LargeInteger[] pair (LargeInteger a, LargeInteger b) {
            return new LargeInteger [] {a, b};
        }

        /// <summary>
        /// Room for len + x.len digits is reserved, and each digit of x adds this number, shifted
        /// by that digit's position, into y.
        /// </summary>
        public LargeInteger times (LargeInteger x) {
            LargeInteger y = new LargeInteger();
            // A zero factor makes the sign product 0 and returns early, which also keeps the trim
            // loop below off an empty product.
            y.sign = sign*x.sign;
            if (y.sign == 0) 
                return getZero();

            y.initializeDigits (x.len + len);	

            int i = 0;
            while (i < x.len) {
                // A nonnegative multiple added into space sized for the full product keeps every
                // carry inside y, so the returned flag is not needed.
                y.multAddTo (x.digits[i], i, this);
                i++;
            }

            // 15 * 15 = 225 = {1, 14} needs no trim; for 1 * 1 the reserved second digit is 0 and
            // is removed.
            while (y.digits[y.len-1] == 0) {
                y.len--;
            }

            return y;
        }

        /// <summary>
        /// Adds c times x, shifted up i digits, into this number's digits in place; c may be
        /// negative, which division uses to subtract. Returns false when a carry or borrow needs a
        /// digit at or beyond len, leaving the digits written so far changed.
        /// </summary>
        private bool multAddTo (int c, int i, LargeInteger x) {
            int temp;
            int carry = 0;
            int j = 0;
            while (j < x.len) {
                temp = digits[i+j] + c * x.digits[j] + carry;
                if (temp >= maxDigit) {
                    carry = temp / maxDigit;
                    temp = temp % maxDigit;
                } else if (temp < 0) {
                    carry = temp / maxDigit;
                    temp = temp % maxDigit;
                    if (temp < 0) {
                        temp += maxDigit;
                        carry--;
                    }
                } else {
                    carry = 0;
                }
                digits[i+j] = temp;
                j++;
            }

            // Propagates the leftover carry through higher digits until it is absorbed.
            while (carry != 0) {
                if (i+j >= len) {
                    return false;
                }

                temp = digits[i+j] + carry;
                if (temp >= maxDigit) {
                    temp -= maxDigit;
                    carry = 1;
                } else if (temp < 0) {
                    temp += maxDigit;
                    carry = -1;
                } else {
                    carry = 0;
                }
                digits[i+j] = temp;
                j++;
            }

            if (carry < 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binary exponentiation over the bits of x's magnitude, lowest first: t holds this raised
        /// to 2^k for bit k, and y collects the factors whose bit is set. For exponent 5 (bits
        /// 0101) y becomes this * this^4; exponent zero leaves y at 1.
        /// </summary>
        public LargeInteger power (LargeInteger x) {
            int xd = 0;
            int b;
            LargeInteger t = null;
            LargeInteger y = newLargeInteger (1);
            while (xd < x.len) {
                b = 0;
                while (b < this.bits) { 
                    // The first bit starts t at the base and each later bit squares it, including
                    // one squaring after the last bit is used.
                    if (xd == 0 && b == 0) {
                        t = this;
                    } else {
                        t = t.times (t);
                    }			
                    bool cond =( x.digits[xd] & (1 << b)) != 0;
                    if (cond){
                        y = y.times (t);
                    }
                    b++;
                }	
                xd++;
            }
            return y;
        }

        /// <summary>
        /// Square-and-multiply modulo m: each pass multiplies y by t when x is odd, halves x and
        /// squares t, reducing after every product. test checks 24^35 mod 37 = 17.
        /// </summary>
        public LargeInteger powerModulo (LargeInteger x, LargeInteger m) {
            LargeInteger y = newLargeInteger(1);
            LargeInteger t = modulo (m);
            LargeInteger two = newLargeInteger(2);
            while (x.sign != 0) {
                LargeInteger n1 = x.modulo(two);
                // A remainder of a single digit equal to 1 marks x as odd.
                if (n1.len == 1 && n1.digits[0] == 1) {
                    y = y.times (t).modulo (m);
                }
                x = x.shiftRight(1);
                t = t.times (t).modulo (m);
            }
            return y;
        }

        /// <summary>
        /// Remainder of division, with the sign of this number: -7 modulo 2 is -1.
        /// </summary>
        public LargeInteger modulo (LargeInteger m) {
            return division (m)[1];
        }

        public override string ToString () {
            return toStringWithRadix (10);
        }

        /// <summary>
        /// Throws on the first mismatch: fixed power and modular power results, then products and
        /// quotients for all pairs in -100..100, then quotient*divisor + remainder = dividend with
        /// the remainder not above the divisor for 0..299 over 1..299.
        /// </summary>
        public static void test () {
            LargeInteger x = newLargeInteger(24);

            if (x.intValue() != 24) {
                throw new com.belrabex.std.Error ("24 != " + x);
            }

            LargeInteger n = newLargeInteger(35);
            LargeInteger m = newLargeInteger(37);
            LargeInteger r = x.powerModulo(n, m);
            if (r.intValue() != 17) {
                throw new com.belrabex.std.Error ("17 != " + x);
            }

            r = x.power(n);
            LargeInteger q = newLargeInteger2("2029520581602966642312774964747922070981914394624");
            if (!(r.ToString().Equals(q.ToString()))) {
                throw new com.belrabex.std.Error (r + " != " + q);
            }

            Console.WriteLine ("Testing several operations... (it may take some time)");
            for (int i=-100 ; i<=100 ; i++) {
                for (int j=-100 ; j<=100 ; j++) {

                    LargeInteger a = newLargeInteger (i);
                    LargeInteger b = newLargeInteger (j);
                    LargeInteger d = a.times(b);
                    int A = i*j;
                    LargeInteger B = newLargeInteger (A);

                    string V = d.ToString();
                    string W = B.ToString();

                    if (!(V.Equals(W))) {
                        throw new com.belrabex.std.Error ("Failed computation: " + i + "," + j );
                    }

                    if (i!=0) {
                        LargeInteger div = d.division (a)[0];

                        V = div.ToString();
                        W = b.ToString();

                        if (!(V.Equals(W))) {
                            throw new com.belrabex.std.Error ("Failed division: " + d + "/" + a + "=" + div);
                        }
                    }
                }
            }

            for (int i=0 ; i<300; i++) {
                for (int j=1 ; j<300; j++) {
                    LargeInteger a = newLargeInteger (i);
                    LargeInteger b = newLargeInteger (j);
                    LargeInteger[] d = a.division (b);
                    LargeInteger c = (d[0].times(b));
                    LargeInteger e = c.add(d[1]);
                    if (d[1].greatedDigitsImpl (b) > 0) {
                        throw new com.belrabex.std.Error ("Error in division");
                    }
                    if (a.greatedDigitsImpl (e) != 0) {
                        throw new com.belrabex.std.Error ("Error in division");
                    }
                }
            }

        }

        /// <summary>
        /// Bitwise AND of the magnitudes over the shorter digit count; signs are ignored and a
        /// nonzero result is positive.
        /// </summary>
        public LargeInteger and (LargeInteger x) {
            int length =  Math.Min(len, x.len);
            int[] ds = new int [length];
            int cont = 0;
            while (cont < ds.Length) {
                ds [cont] = digits [cont] & x.digits [cont];
                cont++;
            }
            return newLargeInteger4 (ds.Length, ds, 1);
        }

        /// <summary>
        /// Bitwise OR of the magnitudes, reading missing digits of the shorter operand as 0; signs
        /// are ignored.
        /// </summary>
        public LargeInteger or (LargeInteger x) {
            int length = Math.Max (len, x.len);
            int[] ds = new int[length];
            int cont = 0;
            while (cont < length) {
                int v1 = (cont < len) ? digits [cont] : 0;
                int v2 = (cont < x.len) ? x.digits [cont] : 0;
                ds [cont] = v1 | v2;
                cont++;
            }
            return newLargeInteger4 (ds.Length, ds, 1);
        }

        /// <summary>
        /// Orders by sign first, relying on -1 &lt; 0 &lt; 1, then by magnitude; returning sign
        /// instead of 1 flips the order for negatives, so -300 compares below -20.
        /// </summary>
        public int CompareTo(LargeInteger x) {
            if (sign != x.sign) {
                return (sign > x.sign) ? 1 : -1;
            }

            if (len > x.len) {
                return sign;
            }

            if (len < x.len) {
                return -sign;
            }

            int r = len-1;
            while (r >= 0) {
                if (digits[r] > x.digits[r]) 
                    return sign;			

                if (digits[r] < x.digits[r]) 
                    return -sign;

                r--;
            }

            return 0;	
        }

        /// <summary>
        /// Bits in the top digit, from the ceiling of log2(top + 1) for positive values, plus 4 for
        /// each lower digit: 300 = {12, 2, 1} gives 1 + 8 = 9.
        /// </summary>
        public int bitLength() {
            if (sign == 0) {
                return 0;
            }


            int bits = (int) Math.Ceiling (Math.Log ( (sign<0) ? digits[len-1] : digits[len-1]+1) / Math.Log (2));
            bits += this.bits*(len-1);
            return bits;
        }

        /// <summary>
        /// Multiplies by 2^x computed with power; a negative count shifts the other way.
        /// </summary>
        public LargeInteger shiftLeft (int x) {
            if (x < 0) {
                return shiftRight (-x);
            }

            LargeInteger t = newLargeInteger(2).power (newLargeInteger (x));
            return times (t);
        }

        /// <summary>
        /// Divides by 2^x; division truncates toward zero, so -3 shifted right by 1 gives -1.
        /// </summary>
        public LargeInteger shiftRight (int x) {
            if (x < 0) {
                return shiftLeft (-x);
            }

            LargeInteger t = newLargeInteger(2).power (newLargeInteger (x));
            return divide (t);
        }

        /// <summary>
        /// Rebuilds the value from the low digits, shifting digit pos left by 4*pos bits and
        /// stopping before bit 32, so at most 8 digits are read.
        /// </summary>
        public int intValue () {
            int pos = 0;
            int lim = 32;
            int ret = 0;
            while (pos*this.bits<lim && pos<len) {
                ret += digits[pos]<<(pos*bits);
                pos++;
            }
            return sign*ret;
        }

        /// <summary>
        /// Same as intValue over up to 16 digits in a long, returned as a double.
        /// </summary>
        public double longValue() {
            int pos = 0;
            int lim = 64;
            long ret = 0;
            while (pos*this.bits<lim && pos<len) {
                long aux = (long) digits[pos]<<(pos*bits);
                ret+=aux;
                pos++;
            }
            return sign*ret;
        }

        /// <summary>
        /// Repeated division by radix yields digits lowest first, each prepended; a negative value
        /// is converted through a positive copy after a leading minus. For 300 in radix 16: 300 =
        /// 18*16 + 12, 18 = 1*16 + 2, 1 = 0*16 + 1, giving "12c".
        /// </summary>
        public string toStringWithRadix (int radix) {
            string ret = "";
            if (sign == 0) {
                return "0";
            }

            LargeInteger R = newLargeInteger (radix);
            LargeInteger t = null;

            if (sign < 0) {
                ret = "-";
                t = cloneInteger ();
                t.sign = 1;
            } else {
                t = this;
            }

            string digits = "";
            while (t.sign != 0) {
                LargeInteger[] dr = t.division (R);
                if (dr[1].sign == 0) {
                    digits = "0"+digits;	
                } else {
                    // Remainders 0 to 9 map to character codes from 48 ('0'), larger ones to codes
                    // from 97 ('a').
                    int div = dr[1].intValue();
                    if (div <= 9)
                        digits = com.belrabex.std.Std.fromCharCode (48 + div) + digits;
                    else 
                        digits = com.belrabex.std.Std.fromCharCode (97 + div - 10) + digits;

                }
                t = dr[0];
            }

            return ret+digits;
        }

        /// <summary>
        /// Horner evaluation: each character's value is checked against radix, then ret = ret*radix
        /// + value. Digits and letters of either case are accepted, A and a being 10. "1f" in radix
        /// 16 gives 0*16 + 1 = 1, then 1*16 + 15 = 31.
        /// </summary>
        public static LargeInteger newLargeInteger3 (string s, int radix) {
            int n = s.Length;
            LargeInteger ret = getZero();
            LargeInteger R = newLargeInteger (radix);

            int cont = s.StartsWith ("-") ? 1 : 0;
            while (cont < n) {
                int c = s [cont];
                LargeInteger digit = null;
                if (c >= 48 && c <= 57) {
                    digit = newLargeInteger (c - 48);
                } else if (c >= 65 && c <= 90) {
                    digit = newLargeInteger (10 + c - 65);
                } else if (c >= 97 && c <= 122){
                    digit = newLargeInteger (10 + c - 97);
                }
                if (digit == null || digit.intValue () >= radix)
                    throw new com.belrabex.std.Error ("Wrong digit in " + s);

                ret = ret.times (R);
                ret = ret.add (digit);
                cont++;
            }

            // Negating zero leaves sign 0, so "-0" yields zero.
            if (s.StartsWith ("-"))
                ret.sign = -ret.sign;
            return ret;	
        }

        /// <summary>
        /// Builds a value from the first length digits of a base-16 array, dropping high zero
        /// digits but keeping at least one; an empty or single-zero result gets sign 0 whatever the
        /// sign argument.
        /// </summary>
        public static LargeInteger newLargeInteger4 (int length, int[] digits, int sign) {
            while (length > 1 && digits [length-1] == 0) {
                length--;
            }
            LargeInteger ret = new LargeInteger ();
            ret.initializeDigits (length);
            ret.sign = (((length == 0) || (length == 1 && digits [0] == 0))) ? 0 : sign;
            length -= 1;
            while (length >= 0) {
                ret.digits [length] = digits [length];
                length--;
            }
            return ret;
        }

        /// <summary>
        /// Sets len to the full capacity with every digit 0; callers fill the digits and trim len
        /// themselves.
        /// </summary>
        private void initializeDigits (int length) {
            len = length;
            digits = new int[length];
            int cont = 0;
            while (cont < length) {
                digits [cont] = 0;
                cont++;
            }
        }

        public static void main (string [] args) {
            test();
        }
    }
}
