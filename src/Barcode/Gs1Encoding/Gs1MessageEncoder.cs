/*
 * Turns a raw message string into an integer value sequence in which ordinary characters keep
 * their code and escapes, GS1 application identifiers and a supplementary message become large
 * marker codes. assignDataMessage stores the raw strings and builds messageValues, using
 * BuildGs1ValueSequence when FNC1-in-first-position is on and BuildValueSequence otherwise. Both
 * builders parse '~' escapes through ParseTildeSequence and record each control function, with its
 * position in the sequence, in ctrlFuncMgr. The caller later passes a filtered sequence to
 * setValidMsgValSeq, which splits it into primary and supplementary parts for the getters.
 */
using System;

namespace Barcode.Gs1Encoding
{
	internal class Gs1MessageEncoder
	{
		public const int MAX_CHAR_NUM = 8000;

		public const int ENCODE_SPECIAL_CODE_BASE = 1703936;

		public const int ENCODE_GS1_AI_BASE = 1704192;

		public const int ENCODE_GS1_AI_2 = 1704194;

		public const int ENCODE_GS1_AI_3 = 1704195;

		public const int ENCODE_GS1_AI_4 = 1704196;

		public const int ENCODE_GS1_AI_5 = 1704197;

		public const int ENCODE_GS1_AI_6 = 1704198;

		public const int ENCODE_GS1_AI_7 = 1704199;

		/// <summary>
		/// Each _1ST code is its plain AI code plus 16 (1704194 + 16 = 1704210), the offset the
		/// builders add when an AI opens the sequence.
		/// </summary>
		public const int ENCODE_GS1_AI_2_1ST = 1704210;

		public const int ENCODE_GS1_AI_3_1ST = 1704211;

		public const int ENCODE_GS1_AI_4_1ST = 1704212;

		public const int ENCODE_GS1_AI_5_1ST = 1704213;

		public const int ENCODE_GS1_AI_6_1ST = 1704214;

		public const int ENCODE_GS1_AI_7_1ST = 1704215;

		public const int ENCODE_SPECIAL_CODE_END = 1769471;

		/// <summary>
		/// filterFunctionCharacter drops values at or above this base, while the GS1 AI codes lie
		/// below it and are kept.
		/// </summary>
		public const int ENCODE_FUNCTION_VALUE_BASE = 2752512;

		public const int ENCODE_SUPPLEMENTARY_MSG_2 = 2752513;

		public const int ENCODE_SUPPLEMENTARY_MSG_5 = 2752514;

		public const int ENCODE_SUPPLEMENTARY_MSG_N = 2752527;

		public const int ENCODE_TILDE_VALUE = 2752768;

		public const int ENCODE_ECI_VALUE = 2753024;

		public const int ENCODE_FNC1_VALUE = 2753536;

		public const int ENCODE_FNC1_1ST_VALUE = 2753537;

		public const int ENCODE_FNC1_2ND_VALUE = 2753538;

		public const int ENCODE_SJIS_VALUE = 2754560;

		public const int ENCODE_MACRO_VALUE = 2756608;

		public const int ENCODE_FILE_ID_VALUE = 2756609;

		public const int ENCODE_READER_PROG_VALUE = 2760704;

		public const int ENCODE_MACRO_5_VALUE = 2760705;

		public const int ENCODE_MACRO_6_VALUE = 2760706;

		public const int ENCODE_COMPOSITE_BASE = 2768896;

		public const int ENCODE_COMPOSITE_CCA = 2768897;

		public const int ENCODE_COMPOSITE_CCB = 2768898;

		public const int ENCODE_COMPOSITE_CCC = 2768900;

		public const int ENCODE_COMPOSITE_FNC1 = 2768904;

		public const int ENCODE_SYMBOLOGY_FUNCTION_VALUE_BASE = 4194304;

		public const int ENCODE_CODE128_FUNCTION_VALUE_BASE = 4194560;

		public const int ENCODE_CODE128_FUNCTION_VALUE_END = 4194815;

		private const int MaxEscapeLength = 10;

		private const char TildeChar = '~';

		private const string Fnc1Tag = "[FNC1]";

		private const int Fnc1TagLength = 6;

		private const string Fnc1FirstTag = "[FNC1-1]";

		private const int Fnc1FirstTagLength = 8;

		private const string Fnc1SecondTag = "[FNC1-2]";

		private const int CtrlItemBufferSize = 11;

		private const int Fnc1SecondTagLength = 8;

		private const int Fnc1SecondDigits = 3;

		private FeatureSupport features;

		/// <summary>
		/// AreDigits, ParseNumber and IsAiEscape index straight into this string, so it must hold
		/// the message being parsed.
		/// </summary>
		private string rawMessage;

		private string rawSupplementaryMessage;

		private string compositeMessage;

		private int[] messageValues;

		private int[] primaryValues;

		private int[] supplementaryValues;

		/// <summary>
		/// Receives a code, an optional value and the messageValues index each control function
		/// applies at.
		/// </summary>
		private ControlFunctionManager ctrlFuncMgr;

		public Gs1MessageEncoder()
		{
			features = new FeatureSupport();
			rawMessage = "";
			rawSupplementaryMessage = "";
			messageValues = null;
			primaryValues = null;
			supplementaryValues = null;
			ctrlFuncMgr = new ControlFunctionManager();
		}

		/// <summary>
		/// Needs at least one AI, given as a balanced, non-nested "(..)" pair or, with tilde
		/// support, as "~ai2".."~ai7", and must start with '(' or such an escape. For example,
		/// "(01)123" passes, "01(02)" fails on its first character and "((01))" fails on the nested
		/// '('.
		/// </summary>
		public bool validateGS1CompatibleMessage(string srcStr)
		{
			if (srcStr.Length < 3)
			{
				return false;
			}
			// Toggled on each paren; a second '(' or an unmatched ')' rejects the input, and every
			// closed pair counts as one AI.
			bool insideParens = false;
			int aiCount = 0;
			for (int i = 0; i < srcStr.Length; i++)
			{
				if (srcStr[i] == '(')
				{
					if (insideParens)
					{
						return false;
					}
					insideParens = !insideParens;
				}
				else if (srcStr[i] == ')')
				{
					if (!insideParens)
					{
						return false;
					}
					insideParens = !insideParens;
					aiCount++;
				}
			}
			if (insideParens)
			{
				return false;
			}
			if (features.IsTilde())
			{
				for (int j = 0; j < srcStr.Length; j++)
				{
					// Needs three characters after '~'; a "~ai" followed by anything other than 2
					// to 7 rejects the whole message.
					if (srcStr[j] == '~' && j < srcStr.Length - 3 && srcStr[j + 1] == 'a' && srcStr[j + 2] == 'i')
					{
						if (srcStr[j + 3] >= '2' && srcStr[j + 3] <= '7')
						{
							aiCount++;
						}
						else
						{
							return false;
						}
					}
				}
			}
			if (aiCount <= 0)
			{
				return false;
			}
			if (srcStr[0] != '(')
			{
				if (features.IsTilde())
				{
					if (srcStr.Length < 4)
					{
						return false;
					}
					if (srcStr[0] != '~' || srcStr[1] != 'a' || srcStr[2] != 'i' || srcStr[3] < '2' || srcStr[3] > '7')
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Overwrites messageValues on every call; the chosen builder depends on the current
		/// features object.
		/// </summary>
		public void assignDataMessage(string data, string supplementaryData, string compositeData)
		{
			rawMessage = data;
			rawSupplementaryMessage = supplementaryData;
			compositeMessage = compositeData;
			if (features.isFNC1In1stPos())
			{
				BuildGs1ValueSequence();
			}
			else
			{
				BuildValueSequence();
			}
		}

		/// <summary>
		/// Builds messageValues without AI handling: plain characters and byte or Shift-JIS tilde
		/// values go into the sequence, while other escapes are only recorded in ctrlFuncMgr at the
		/// current count.
		/// </summary>
		private void BuildValueSequence()
		{
			int[] values = new int[MAX_CHAR_NUM];
			int count = 0;
			int length = rawMessage.Length;
			for (int i = 0; i < length; i++)
			{
				char ch = rawMessage[i];
				int consumed = 0;
				// ctrlItem layout: [0] holds how many entries follow (1 or 2), [1] the function
				// code and [2] its value; [0] stays 0 when no escape matched.
				int[] ctrlItem = new int[CtrlItemBufferSize];
				ctrlItem[0] = 0;
				if (features.IsTilde() && ch == TildeChar)
				{
					consumed = ParseTildeSequence(ctrlItem, i, length);
				}
				if (ctrlItem[0] > 0)
				{
					// consumed counts the characters after '~', so with the loop's i++ the scan
					// resumes past the escape: "~065A" at i=0 gives consumed 3, i=3, then i=4 at
					// 'A'.
					i += ((consumed > 0) ? consumed : 0);
					if (ctrlItem[0] < 2)
					{
						ctrlFuncMgr.addCtrlItem(ctrlItem[1], 0, count);
					}
					else
					{
						ctrlFuncMgr.addCtrlItem(ctrlItem[1], ctrlItem[2], count);
					}
					if (ctrlItem[1] == ENCODE_TILDE_VALUE || ctrlItem[1] == ENCODE_SJIS_VALUE)
					{
						values[count++] = ctrlItem[2];
					}
				}
				else
				{
					// An unmatched '~' also lands here and is kept as a literal character.
					values[count++] = ch;
				}
			}
			// Appends a length marker (2, 5 or any other length) followed by the supplementary
			// characters; setValidMsgValSeq later relies on this marker-then-characters layout.
			if (rawSupplementaryMessage != null && rawSupplementaryMessage.Length > 0)
			{
				features.setSupplementaryLen(rawSupplementaryMessage.Length);
				if (rawSupplementaryMessage.Length == 2)
				{
					values[count++] = ENCODE_SUPPLEMENTARY_MSG_2;
				}
				else if (rawSupplementaryMessage.Length == 5)
				{
					values[count++] = ENCODE_SUPPLEMENTARY_MSG_5;
				}
				else
				{
					values[count++] = ENCODE_SUPPLEMENTARY_MSG_N;
				}
				for (int j = 0; j < rawSupplementaryMessage.Length; j++)
				{
					values[count++] = rawSupplementaryMessage[j];
				}
			}
			messageValues = new int[count];
			Array.Copy(values, 0, messageValues, 0, count);
		}

		/// <summary>
		/// Builds messageValues for GS1 data: "(ai)" groups and "~aiN" escapes become AI marker
		/// codes, with the _1ST variant (code + 16) used only when the AI is the first value. No
		/// supplementary message is appended here.
		/// </summary>
		private void BuildGs1ValueSequence()
		{
			int[] values = new int[MAX_CHAR_NUM];
			int count = 0;
			int length = rawMessage.Length;
			for (int i = 0; i < length; i++)
			{
				char ch = rawMessage[i];
				int consumed = 0;
				int[] ctrlItem = new int[CtrlItemBufferSize];
				ctrlItem[0] = 0;
				if (features.IsTilde() && ch == TildeChar)
				{
					consumed = ParseTildeSequence(ctrlItem, i, length);
				}
				if (ctrlItem[0] > 0)
				{
					i += ((consumed > 0) ? consumed : 0);
					if (ctrlItem[0] < 2)
					{
						ctrlFuncMgr.addCtrlItem(ctrlItem[1], 0, count);
					}
					else
					{
						ctrlFuncMgr.addCtrlItem(ctrlItem[1], ctrlItem[2], count);
					}
					if (ctrlItem[1] == ENCODE_TILDE_VALUE || ctrlItem[1] == ENCODE_SJIS_VALUE)
					{
						values[count++] = ctrlItem[2];
					}
					if (ctrlItem[1] >= ENCODE_GS1_AI_2 && ctrlItem[1] <= ENCODE_GS1_AI_7)
					{
						if (count != 0)
						{
							values[count++] = ctrlItem[1];
						}
						else
						{
							// Emitting the _1ST code only at count 0 marks an AI in the first
							// position.
							values[count++] = ctrlItem[1] + 16;
						}
					}
				}
				else if (ch == '(')
				{
					// Counts the characters up to ')' or the end of the message; for "(01)"
					// aiLength is 2.
					int aiLength = 0;
					int pos;
					for (pos = i + 1; pos < length && rawMessage[pos] != ')'; pos++)
					{
						aiLength++;
					}
					// Lengths outside 2 to 7 keep the AI_2 default.
					int aiCode = ENCODE_GS1_AI_2;
					switch (aiLength)
					{
					case 2:
						aiCode = ENCODE_GS1_AI_2;
						break;
					case 3:
						aiCode = ENCODE_GS1_AI_3;
						break;
					case 4:
						aiCode = ENCODE_GS1_AI_4;
						break;
					case 5:
						aiCode = ENCODE_GS1_AI_5;
						break;
					case 6:
						aiCode = ENCODE_GS1_AI_6;
						break;
					case 7:
						aiCode = ENCODE_GS1_AI_7;
						break;
					}
					ctrlFuncMgr.addCtrlItem(aiCode, 0, count);
					if (count != 0)
					{
						values[count++] = aiCode;
					}
					else
					{
						values[count++] = aiCode + 16;
					}
					// The AI digits themselves follow the marker, so "(01)5" gives [AI_2_1ST, '0',
					// '1', '5'].
					for (int j = 0; j < aiLength; j++)
					{
						values[count++] = rawMessage[i + j + 1];
					}
					// Moves i onto ')' so the loop's i++ continues with the first data character.
					i += aiLength + 1;
				}
				else
				{
					values[count++] = ch;
				}
			}
			messageValues = new int[count];
			Array.Copy(values, 0, messageValues, 0, count);
		}

		/// <summary>
		/// Tries, in order, a 3-digit byte, a 6-digit word prefixed 6, a 6-digit Shift-JIS value
		/// prefixed 9, a 7-digit ECI prefixed 7, then "ai2".."ai7", "rp", "m5" and "m6". It writes
		/// the item into result and returns how many characters after the '~' were used, or 0 when
		/// nothing matched.
		/// </summary>
		private int ParseTildeSequence(int[] result, int pos, int length)
		{
			// pos < length - 3 ensures three characters follow the '~'; AreDigits runs before
			// ParseNumber, so DigitValue's -1 never enters a number.
			if (pos < length - 3 && AreDigits(pos + 1, 3))
			{
				int value = ParseNumber(pos + 1, 3);
				if (IsByteValue(value))
				{
					int[] byteItem = new int[3]
					{
						2,
						ENCODE_TILDE_VALUE,
						value
					};
					Array.Copy(byteItem, 0, result, 0, byteItem.Length);
					return 3;
				}
				// Reached when the first three digits exceed 255: "~600123" gives 600123 - 600000
				// = 123.
				if (pos < length - 6 && AreDigits(pos + 1, 6) && ParseNumber(pos + 1, 1) == 6)
				{
					value = ParseNumber(pos + 1, 6) - 600000;
					if (IsWordValue(value))
					{
						int[] wordItem = new int[3]
						{
							2,
							ENCODE_TILDE_VALUE,
							value
						};
						Array.Copy(wordItem, 0, result, 0, wordItem.Length);
						return 6;
					}
				}
				else if (pos < length - 6 && AreDigits(pos + 1, 6) && ParseNumber(pos + 1, 1) == 9)
				{
					// "~965535" gives the Shift-JIS value 65535, the largest that IsWordValue
					// accepts.
					value = ParseNumber(pos + 1, 6) - 900000;
					if (IsWordValue(value))
					{
						int[] sjisItem = new int[3]
						{
							2,
							ENCODE_SJIS_VALUE,
							value
						};
						Array.Copy(sjisItem, 0, result, 0, sjisItem.Length);
						return 6;
					}
				}
				else if (pos < length - 7 && AreDigits(pos + 1, 7) && ParseNumber(pos + 1, 1) == 7)
				{
					// No range check is applied to the ECI value: "~7000026" yields 26.
					value = ParseNumber(pos + 1, 7) - 7000000;
					int[] eciItem = new int[3]
					{
						2,
						ENCODE_ECI_VALUE,
						value
					};
					Array.Copy(eciItem, 0, result, 0, eciItem.Length);
					return 7;
				}
			}
			if (pos < length - 3 && IsAiEscape(pos + 1, 3))
			{
				int aiCode = ENCODE_GS1_AI_2;
				// The AI code comes from the digit after "ai": "~ai4" selects ENCODE_GS1_AI_4.
				switch (rawMessage[pos + 3] - 48)
				{
				case 2:
					aiCode = ENCODE_GS1_AI_2;
					break;
				case 3:
					aiCode = ENCODE_GS1_AI_3;
					break;
				case 4:
					aiCode = ENCODE_GS1_AI_4;
					break;
				case 5:
					aiCode = ENCODE_GS1_AI_5;
					break;
				case 6:
					aiCode = ENCODE_GS1_AI_6;
					break;
				case 7:
					aiCode = ENCODE_GS1_AI_7;
					break;
				}
				int[] aiItem = new int[2]
				{
					1,
					aiCode
				};
				Array.Copy(aiItem, 0, result, 0, aiItem.Length);
				return 3;
			}
			if (pos < length - 2)
			{
				if (rawMessage[pos + 1] == 'r' && rawMessage[pos + 2] == 'p')
				{
					int[] readerProgItem = new int[2]
					{
						1,
						ENCODE_READER_PROG_VALUE
					};
					Array.Copy(readerProgItem, 0, result, 0, readerProgItem.Length);
					return 2;
				}
				if (rawMessage[pos + 1] == 'm' && rawMessage[pos + 2] == '5')
				{
					int[] macro5Item = new int[2]
					{
						1,
						ENCODE_MACRO_5_VALUE
					};
					Array.Copy(macro5Item, 0, result, 0, macro5Item.Length);
					return 2;
				}
				if (rawMessage[pos + 1] == 'm' && rawMessage[pos + 2] == '6')
				{
					int[] macro6Item = new int[2]
					{
						1,
						ENCODE_MACRO_6_VALUE
					};
					Array.Copy(macro6Item, 0, result, 0, macro6Item.Length);
					return 2;
				}
			}
			return 0;
		}

		/// <summary>
		/// Copies into a full-length buffer first, then trims to the kept count, keeping order.
		/// </summary>
		public static int[] filterFunctionCharacter(int[] srcValSeq)
		{
			int[] filtered = new int[srcValSeq.Length];
			int count = 0;
			for (int i = 0; i < srcValSeq.Length; i++)
			{
				if (srcValSeq[i] < ENCODE_FUNCTION_VALUE_BASE)
				{
					filtered[count++] = srcValSeq[i];
				}
			}
			int[] result = new int[count];
			Array.Copy(filtered, 0, result, 0, count);
			return result;
		}

		/// <summary>
		/// Same as the one-argument overload, except the single code validFuncCode also survives.
		/// </summary>
		public static int[] filterFunctionCharacter(int[] srcValSeq, int validFuncCode)
		{
			int[] filtered = new int[srcValSeq.Length];
			int count = 0;
			for (int i = 0; i < srcValSeq.Length; i++)
			{
				if (srcValSeq[i] < ENCODE_FUNCTION_VALUE_BASE || srcValSeq[i] == validFuncCode)
				{
					filtered[count++] = srcValSeq[i];
				}
			}
			int[] result = new int[count];
			Array.Copy(filtered, 0, result, 0, count);
			return result;
		}

		private bool IsByteValue(int value)
		{
			if (value >= 0 && value <= 255)
			{
				return true;
			}
			return false;
		}

		private bool IsWordValue(int value)
		{
			if (value >= 0 && value <= 65535)
			{
				return true;
			}
			return false;
		}

		private bool IsDigit(char ch)
		{
			if (ch >= '0' && ch <= '9')
			{
				return true;
			}
			return false;
		}

		private int DigitValue(char ch)
		{
			if (!IsDigit(ch))
			{
				return -1;
			}
			return ch - 48;
		}

		private bool AreDigits(int start, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (!IsDigit(rawMessage[start + i]))
				{
					return false;
				}
			}
			return true;
		}

		private int ParseNumber(int start, int count)
		{
			int number = 0;
			for (int i = 0; i < count; i++)
			{
				number *= 10;
				number += DigitValue(rawMessage[start + i]);
			}
			return number;
		}

		private bool IsAiEscape(int start, int count)
		{
			if (rawMessage[start] == 'a' && rawMessage[start + 1] == 'i' && rawMessage[start + 2] >= '2' && rawMessage[start + 2] <= '7')
			{
				return true;
			}
			return false;
		}

		public FeatureSupport getFeatureSupport()
		{
			return features;
		}

		public void setFeatureSupport(FeatureSupport featureSupport)
		{
			features = featureSupport;
		}

		public string getRawMsg()
		{
			return rawMessage;
		}

		public string getRawSMsg()
		{
			return rawSupplementaryMessage;
		}

		public int[] getMsgValSeq()
		{
			return messageValues;
		}

		/// <summary>
		/// Every value, including the last, is followed by ", ".
		/// </summary>
		public string getMsgValSeqStr()
		{
			string text = "";
			for (int i = 0; i < messageValues.Length; i++)
			{
				text = text + messageValues[i] + ", ";
			}
			return text;
		}

		/// <summary>
		/// Expects src to end with the supplementary marker followed by exactly
		/// getSupplementaryLen() characters. For length 15 and supplementary length 2, entries 0 to
		/// 11 become primary, index 12 (the marker) is skipped, and 13 and 14 become supplementary.
		/// </summary>
		public void setValidMsgValSeq(int[] src)
		{
			int supplementaryLength = features.getSupplementaryLen();
			if (supplementaryLength > 0)
			{
				primaryValues = new int[src.Length - supplementaryLength - 1];
				supplementaryValues = new int[supplementaryLength];
				Array.Copy(src, 0, primaryValues, 0, primaryValues.Length);
				Array.Copy(src, primaryValues.Length + 1, supplementaryValues, 0, supplementaryLength);
			}
			else
			{
				primaryValues = src;
				supplementaryValues = null;
			}
		}

		public int[] getValidMsgValSeq(bool isPrimary)
		{
			if (!isPrimary)
			{
				return supplementaryValues;
			}
			return primaryValues;
		}

		public int[] getValidCCMsg()
		{
			int[] values = new int[compositeMessage.Length];
			for (int i = 0; i < compositeMessage.Length; i++)
			{
				values[i] = compositeMessage[i];
			}
			return values;
		}

		/// <summary>
		/// Masks each value to its low 7 bits, so 200 becomes 72 ('H') and marker codes turn into
		/// single characters.
		/// </summary>
		public string getValidMsgString(bool isPrimary)
		{
			int[] validMsgValSeq = getValidMsgValSeq(isPrimary);
			string text = "";
			if (validMsgValSeq != null)
			{
				for (int i = 0; i < validMsgValSeq.Length; i++)
				{
					text += (char)(validMsgValSeq[i] & 0x7F);
				}
			}
			return text;
		}

		public ControlFunctionManager getCtrlFuncMgr()
		{
			return ctrlFuncMgr;
		}
	}
}
