/*
 * Fixed-width unsigned integer arithmetic on eight 16-bit words held in longs, with the most
 * significant word at index 0, giving 128 bits. Constructors clear the words, then fill them from
 * a decimal or hex string or from a long; decimal parsing builds the value through repeated mul
 * and add. add, sub and mul work word by word with carries and keep only 128 bits. compare orders
 * magnitudes, div and mod divide by an int, and toString prints the words as hex digits.
 */
using System;

namespace Arithmetic
{
    internal class BigNumber
    {
        /// <summary>
        /// Number of 16-bit words per value; every loop and the index arithmetic in mul depend on
        /// it.
        /// </summary>
        private static int WordCount = 8;

        /// <summary>
        /// Codes returned by DetectType and accepted by Parse; any other type makes Parse leave the
        /// value zero.
        /// </summary>
        private static int TypeInvalid = 0;
        private static int TypeDecimal = 1;
        private static int TypeHex = 2;

        /// <summary>
        /// sign only picks the prefix in toString; the constructors here set it to 0, and no
        /// arithmetic method reads it.
        /// </summary>
        private int sign;
        /// <summary>
        /// words[0] holds the most significant 16 bits and words[WordCount - 1] the least.
        /// </summary>
        private long[] words;

        public BigNumber()
        {
            sign = 0;

            if (words == null)
            {
                words = new long[WordCount];
            }

            Clear();
        }

        /// <summary>
        /// Autodetects the base: a digit-only string is read as decimal, and one with any A-F or
        /// a-f letter is read as hex; an empty or invalid string leaves zero.
        /// </summary>
        public BigNumber(string str)
        {
            sign = 0;

            if (words == null)
            {
                words = new long[WordCount];
            }

            Clear();

            if (str.Length == 0)
            {
                return;
            }

            // test sys type
            var testType = DetectType(str);

            if (testType == TypeInvalid) // invalid string
            {
                return;
            }

            Parse(str, testType);
        }

        /// <summary>
        /// sysType chooses the base, so a digit-only string can still be read as hex ("10" with
        /// TypeHex gives 16), while letters with TypeDecimal give zero.
        /// </summary>
        public BigNumber(string str, int sysType)
        {
            sign = 0;

            if (words == null)
            {
                words = new long[WordCount];
            }

            Clear();

            if (str.Length == 0)
            {
                return;
            }

            // test sys type
            var testType = DetectType(str);

            // invalid string
            if (testType == TypeInvalid)
            {
                return;
            }
            if (testType == TypeHex && sysType == TypeDecimal)
            {
                // hex digits cannot be read as a decimal number
                return;
            }

            // A sysType other than TypeDecimal or TypeHex reaches Parse, which then changes
            // nothing and leaves zero.
            Parse(str, sysType);
        }

        public BigNumber(long val)
        {
            sign = 0;

            if (words == null)
            {
                words = new long[WordCount];
            }

            Clear();

            // Keeps only the low 32 bits of val: bits 0-15 go to the last word and bits 16-31 to
            // the one before, so 0x12345 gives 0x0001 and 0x2345.
            words[WordCount - 1] = val & 0xFFFF;
            words[WordCount - 2] = (val >> 16) & 0xFFFF;
        }

        private void Parse(string text, int type)
        {
            // Upper-casing means HexValue sees letters only as 'A'..'F'.
            text = text.ToUpper();

            if (type == TypeDecimal)
            {
                // Decimal
                BigNumber result = new BigNumber();
                BigNumber ten = new BigNumber();

                ten.words[WordCount - 1] = 10;

                // Horner's rule: each digit multiplies the running value by ten, then adds the
                // digit, so "42" goes 0, 4, 40 + 2 = 42.
                for (var i = 0; i < text.Length; i++)
                {
                    result = mul(result, ten);
                    result = add(result, new BigNumber(text[i] - '0'));
                }

                // The value is built in a separate object and copied into this one word by word.
                for (var i = 0; i < WordCount; i++)
                {
                    words[i] = result.words[i];
                }
            }
            else if (type == TypeHex)
            {
                // Hex
                var limb = WordCount - 1;

                // Reads digits from the right; four hex digits fill one 16-bit word, then limb
                // moves one word toward index 0.
                for (var i = 0; i < text.Length; i++)
                {
                    var digit = HexValue(text[text.Length - i - 1]);
                    // Digit i lands in nibble i % 4: "1A2B3" gives 0xA2B3 in the last word and 0x1
                    // in the one before.
                    words[limb] += digit << (i%4)*4;

                    if (i%4 == 3)
                    {
                        // Once word 0 is full the method returns, so leading digits beyond 32 are
                        // ignored.
                        if (limb == 0)
                        {
                            return;
                        }
                        limb--;
                    }
                }
            }
        }

        /// <summary>
        /// Maps '0'..'9' to 0..9 and 'A'..'F' to 10..15; a character matching no tested range gives
        /// 0.
        /// </summary>
        private int HexValue(char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                return (ch - '0');
            }
            if (ch >= 'A' && ch <= 'F')
            {
                return (ch - 'A' + 10);
            }
            if (ch >= 'a' && ch <= 'f')
            {
                return (ch - 'A' + 10);
            }
            return 0;
        }

        private void Clear()
        {
            for (var i = 0; i < WordCount; i++)
            {
                words[i] = 0;
            }
        }

        /// <summary>
        /// Type of string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int DetectType(string str)
        {
            // Starts as decimal; any A-F letter in either case switches to hex, and any other
            // non-digit returns invalid at once, so "12G" gives TypeInvalid.
            var type = TypeDecimal;

            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];

                if (c < '0' || c > '9')
                {
                    type = TypeHex;
                    if ((c < 'A' || c > 'F') && (c < 'a' || c > 'f'))
                    {
                        return TypeInvalid;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Prints each word as four uppercase hex digits, most significant first, giving 32 digits
        /// after the prefix; the value 26 ends in ...001A.
        /// </summary>
        public string toString()
        {
            var str_val = sign >= 0 ? "0x" : "-0x";

            for (var i = 0; i < WordCount; i++)
            {
                var c = (words[i] & 0xF000L) >> 12;
                str_val += (char)(c < 10 ? '0' + c : 'A' + c - 10);
                c = (words[i] & 0x0F00L) >> 8;
                str_val += (char)(c < 10 ? '0' + c : 'A' + c - 10);
                c = (words[i] & 0x00F0L) >> 4;
                str_val += (char)(c < 10 ? '0' + c : 'A' + c - 10);
                c = words[i] & 0x000FL;
                str_val += (char)(c < 10 ? '0' + c : 'A' + c - 10);
            }

            return str_val;
        }

        /// <summary>
        /// Adds from the last word toward word 0, passing a carry of 0 or 1. The carry out of word
        /// 0 is dropped, so sums wrap modulo 2^128; 0xFFFF + 1 in the last word stores 0 there and
        /// carries 1 onward.
        /// </summary>
        public static BigNumber add(BigNumber num1, BigNumber num2)
        {
            var sum = new BigNumber();
            long carry = 0;
            long c = 0;
            for (var i = WordCount - 1; i > 0; i--)
            {
                c = num1.words[i] + num2.words[i] + carry;
                sum.words[i] = c & 0xFFFF;
                carry = (c >> 16) & 0xFFFF;
            }

            c = num1.words[0] + num2.words[0] + carry;
            sum.words[0] = c & 0xFFFF;

            return sum;
        }

        /**
         * you must num1 > num2
         * 
         * @param num1
         * @param num2
         * @return
         */

        public static BigNumber sub(BigNumber num1, BigNumber num2)
        {
            // Subtracts with borrow from the last word: a negative word gets 0x10000 added and
            // borrows 1 from the next. When num1 < num2 the final borrow is dropped, so the result
            // wraps modulo 2^128.
            var sub = new BigNumber();
            long borrow = 0;
            long c;
            for (var i = WordCount - 1; i > 0; i--)
            {
                c = num1.words[i] - num2.words[i] - borrow;

                sub.words[i] = c >= 0 ? c : c + 65536; // 0x10000
                borrow = c >= 0 ? 0 : 1;
            }

            c = num1.words[0] - num2.words[0] - borrow;
            sub.words[0] = c >= 0 ? c : c + 65536; // 0x10000

            return sub;
        }

        /**
         * return negative if num1 < num2 <br>
         * return zero if num1 == num2 <br>
         * return positive if num1 > num2 <br>
         * 
         * @param num1
         * @param num2
         * @return
         */

        public static int compare(BigNumber num1, BigNumber num2)
        {
            // Compares from the most significant word, so the first word that differs decides.
            for (var i = 0; i < WordCount; i++)
            {
                if (num1.words[i] > num2.words[i])
                {
                    return 1;
                }
                if (num1.words[i] < num2.words[i])
                {
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Schoolbook multiply: the product of word i and word j puts its low half at index i + j -
        /// (WordCount - 1) and its high half one word higher. If any part would land above word 0,
        /// the method returns zero rather than a truncated value.
        /// </summary>
        public static BigNumber mul(BigNumber num1, BigNumber num2)
        {
            var mul = new BigNumber();

            for (var i = 0; i < WordCount; i++)
            {
                if (num1.words[i] != 0)
                {
                    for (var j = 0; j < WordCount; j++)
                    {
                        if (num2.words[j] != 0)
                        {
                            // Here even the low half would fall before index 0.
                            if (i + j < WordCount - 1)
                            {
                                return new BigNumber();
                            }

                            var temp = new BigNumber();
                            var mulval = num1.words[i]*num2.words[j];

                            temp.words[i + j - (WordCount - 1)] = mulval & 0xFFFF;
                            // When i + j equals WordCount - 1 the low half fills word 0, so a
                            // nonzero high half (mulval > 0xFFFF) has no word left.
                            if (i + j < WordCount && mulval > 0xFFFF)
                            {
                                return new BigNumber();
                            }
                            if (i + j >= WordCount)
                            {
                                temp.words[i + j - WordCount] = (mulval >> 16) & 0xFFFF;
                            }

                            mul = add(mul, temp);
                        }
                    }
                }
            }

            return mul;
        }

        /// <summary>
        /// Long division by an int from the most significant word, carrying the remainder up 16
        /// bits into the next word. For words 0x0001, 0x0000 divided by 3: quotient 0 with
        /// remainder 1, then 65536 / 3 = 21845 with remainder 1. A zero num2 throws
        /// DivideByZeroException.
        /// </summary>
        public static BigNumber div(BigNumber num1, int num2)
        {
            var quo = new BigNumber();
            var rem = 0;

            for (var i = 0; i < WordCount; i++)
            {
                var temp = (int)(num1.words[i] & 0xFFFF) + (rem << 16);
                quo.words[i] = temp/num2;
                rem = temp%num2;
            }

            return quo;
        }

        /// <summary>
        /// Runs the same long division as div but returns only the final remainder.
        /// </summary>
        public static int mod(BigNumber num1, int num2)
        {
            var quo = new BigNumber();
            var rem = 0;

            for (var i = 0; i < WordCount; i++)
            {
                var temp = (int)(num1.words[i] & 0xFFFF) + (rem << 16);
                quo.words[i] = temp/num2;
                rem = temp%num2;
            }

            return rem;
        }

        /// <summary>
        /// idx 0 is the most significant word.
        /// </summary>
        public int getInt(int idx)
        {
            return (int)(words[idx] & 0xFFFF);
        }
    }
}
