/*
 * Decodes binary trace records held as arrays of 32-bit words. The low four bits of the first word
 * select a record kind from a fixed template table. FromWords and FromBytes clone that template
 * and attach the words, so callers get the matching subclass and read its fields through virtual
 * accessors that return zero on the base class. Fixed-size kinds expose the first word without its
 * flag nibble, a second word shifted into the high 32 bits, and one or two plain words.
 * ArrayDecoder and ValueDecoder take their length from the first word and decode typed values
 * (numbers, text, byte blocks, dates, decimals) from bytes read backwards from the record's end,
 * where the type codes sit. Their decoding failures are rethrown as ArgumentException "FORMAT
 * ERROR".
 */
using System;
using System.Collections.Generic;
using System.Text;

using App.ComApi;
using App.ComCalls;
using App.Filters;
using App.Sorting;
using CallTreeModel;
using NameUtilities;
using SymbolLoading;

namespace SymbolLoading
{
    /// <summary>
    /// base class for all kernel types representing the type information
    /// </summary>
    public class TaggedValue
    {
        #region Constants used internaly
        internal static object InfoNotAvailable
        {
            get
            {
                // A string returned as object, so it can stand in the decoded value lists wherever
                // a value cannot be read.
                return "<n/a>";
            }
        }
        #endregion Constants used internaly

        #region Members
        /// <summary>
        /// binary contents of the record
        /// </summary>
        protected uint[] Payload;
        #endregion Members

        /// <summary>
        /// default constructor (used for the templates)
        /// </summary>
        protected TaggedValue()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="Data">binary contents of the record</param>
        public TaggedValue(uint[] Data)
        {
            // Only the array reference is stored, so later changes to the caller's array show
            // through this record.
            this.Payload = Data;
        }

        /// <summary>
        /// create according to type
        /// </summary>
        /// <param name="Data">binary contents of the record</param>
        /// <returns>create the kernel type according to the record</returns>
        public static TaggedValue FromWords(uint[] Data)
        {
            /// don't care about flags
            Byte type = (Byte)(Data[0] & 0x0F);
            // The index runs from 0 to 15 but the table has 12 entries, so codes 12 to 15 throw
            // IndexOutOfRangeException, and an empty array throws on Data[0]. MemberwiseClone
            // yields a new object of the template's runtime type. Payload is its only field and is
            // replaced right after.
            TaggedValue res = (TaggedValue)__templates[type].MemberwiseClone();
            res.Payload = Data;
            return res;
        }

        /// <summary>
        /// create according to type from big-endian bytes
        /// </summary>
        /// <param name="Data">binary contents of the record</param>
        /// <returns>create the kernel type according to the record</returns>
        public static TaggedValue FromBytes(byte[] Data)
        {
            // Bytes are taken four at a time, most significant first, and a trailing one to three
            // bytes are dropped. Example: 01 02 03 04 gives 0x01020304, whose low nibble 4 selects
            // NegativeLeaf.
            int count = Data.Length / 4;
            uint[] words = new uint[count];
            for (int i = 0; i < count; i++)
            {
                words[i] = ((((((uint)Data[i * 4] << 8) + Data[1 + i * 4]) << 8) + Data[2 + i * 4]) << 8) + Data[3 + i * 4];
            }
            Byte type = (Byte)(words[0] & 0x0F);
            TaggedValue res = (TaggedValue)__templates[type].MemberwiseClone();
            res.Payload = words;
            return res;
        }

        #region Members, types etc.
        /// <summary>
        /// true if the record is decoded as a whole
        /// </summary>
        public virtual bool IsTerminal()
        {
            // Overridden to true only by LeafValue, MarkerLeaf, ArrayDecoder and ValueDecoder.
            return false;
        }

        /// <summary>
        /// number of unsigned integers of the Payload member
        /// that define this kernel type
        /// </summary>
        public virtual int WordCount()
        {
            // Fixed-size kinds return a constant. ArrayDecoder and ValueDecoder compute the count
            // from the first word.
            return 0;
        }

        public virtual uint PrimaryWord()
        {
            // PairValue and TripleValue return word 1; ExtendedTriad and QuadValue return word 2.
            return 0u;
        }

        /// <summary>
        /// first word without the low flag nibble
        /// </summary>
        public virtual long HeaderBits()
        {
            return 0L;
        }

        /// <summary>
        /// second word moved into the upper 32 bits
        /// </summary>
        public virtual long SecondLongWord()
        {
            return 0L;
        }

        public virtual long HighBits()
        {
            // Overridden only by LeafValue.
            return 0L;
        }

        public virtual uint SecondaryWord()
        {
            // ReversedPair returns word 1, TripleValue and NegativeTriple return word 2, and
            // QuadValue returns word 3.
            return 0u;
        }

        public virtual uint HeaderIndex()
        {
            // Overridden only by LeafValue.
            return 0u;
        }

        /// <summary>
        /// +1 or -1 depending on the kind of record
        /// </summary>
        public virtual int Direction()
        {
            // PairValue, ExtendedTriad, TripleValue and QuadValue return +1. ReversedPair,
            // NegativeLeaf, NegativePair and NegativeTriple return -1, and every other kind keeps
            // 0.
            return 0;
        }
        #endregion Members, types etc.

        /// <summary>
        /// The array position is the type nibble named in each trailing comment. Reordering the
        /// entries changes which class every record decodes to.
        /// </summary>
        static private TaggedValue[] __templates = {
                                                  new PairValue(),       // 0b0000
                                                  new ExtendedTriad(),   // 0b0001
                                                  new TripleValue(),     // 0b0010
                                                  new QuadValue(),       // 0b0011
                                                  new NegativeLeaf(),    // 0b0100
                                                  new NegativePair(),    // 0b0101
                                                  new ReversedPair(),    // 0b0110
                                                  new NegativeTriple(),  // 0b0111
                                                  new LeafValue(),       // 0b1000
                                                  new ArrayDecoder(),    // 0b1001
                                                  new ValueDecoder(),    // 0b1010
                                                  new MarkerLeaf()       // 0b1011
                                                };
    }

    /// <summary>
    /// kernel type that represents information packed in 8B
    /// </summary>
    public class LeafValue : TaggedValue
    {
        public override int WordCount()
        {
            return 2;
        }

        public override uint HeaderIndex()
        {
            // Masking and then dividing by 16 is a right shift by four: 0x00000123 gives 0x12.
            return (Payload[0] & 0xFFFFFFF0) / 16u;
        }

        public override long HighBits()
        {
            // Same as Payload[1] shifted left by 32: a value of 1 gives 4294967296.
            return 4294967296L * Payload[1];
        }

        public override bool IsTerminal()
        {
            return true;
        }

        public LeafValue()
        {
        }
    }
}

namespace CallTreeModel
{
    /// <summary>
    /// kernel type that represents information packed in 8B
    /// </summary>
    public class PairValue : TaggedValue
    {
        public override int WordCount()
        {
            return 2;
        }

        public override int Direction()
        {
            return 1;
        }

        public override long HeaderBits()
        {
            // The uint result is widened to long, so it is never negative: 0xFFFFFFF3 gives
            // 4294967280.
            return (Payload[0] & 0xFFFFFFF0);
        }

        public override uint PrimaryWord()
        {
            return Payload[1];
        }

        public PairValue()
        {
        }
    }
}

namespace App.Filters
{
    /// <summary>
    /// kernel type that represents information packed in 12B
    /// </summary>
    public class ExtendedTriad : TaggedValue
    {
        public override int WordCount()
        {
            return 3;
        }

        public override int Direction()
        {
            return 1;
        }

        public override long HeaderBits()
        {
            return (Payload[0] & 0xFFFFFFF0);
        }

        public override long SecondLongWord()
        {
            // The cast comes before the shift so it happens in 64 bits. Example: 1 gives
            // 4294967296, and 0x80000000 or above lands in the sign bit and gives a negative
            // value.
            return (((Int64)Payload[1]) << 32);
        }

        public override uint PrimaryWord()
        {
            // The third word; the second is taken by SecondLongWord.
            return Payload[2];
        }

        public ExtendedTriad()
        {
        }
    }

    /// <summary>
    /// kernel type that represents information packed in 8B
    /// </summary>
    public class ReversedPair : TaggedValue
    {
        public override int WordCount()
        {
            return 2;
        }

        public override int Direction()
        {
            return -1;
        }

        public override long HeaderBits()
        {
            // Same header mask as the other kinds. This kind has a SecondaryWord but no
            // PrimaryWord.
            return Payload[0] & 0xFFFFFFF0;
        }

        public override uint SecondaryWord()
        {
            return Payload[1];
        }

        public ReversedPair()
        {
        }
    }

    /// <summary>
    /// single-word record
    /// </summary>
    public class MarkerLeaf : TaggedValue
    {
        public override int WordCount()
        {
            // One word only, so none of the field accessors are overridden and all of them return
            // zero.
            return 1;
        }

        public override bool IsTerminal()
        {
            return true;
        }

        public MarkerLeaf()
        {
        }
    }
}

namespace App.ComApi
{
    /// <summary>
    /// kernel type that represents information packed in 12B
    /// </summary>
    public class TripleValue : TaggedValue
    {
        public override int WordCount()
        {
            return 3;
        }

        public override int Direction()
        {
            return 1;
        }

        public override long HeaderBits()
        {
            return Payload[0] & 0xFFFFFFF0;
        }

        public override uint PrimaryWord()
        {
            // With no shifted second word, TripleValue reads both plain words from positions 1 and
            // 2.
            return Payload[1];
        }

        public override uint SecondaryWord()
        {
            return Payload[2];
        }

        public TripleValue()
        {
        }
    }
}

namespace App.ComCalls
{
    /// <summary>
    /// kernel type that represents information packed in 4B
    /// </summary>
    public class NegativeLeaf : TaggedValue
    {
        public override int WordCount()
        {
            return 1;
        }

        public override int Direction()
        {
            return -1;
        }

        public override long HeaderBits()
        {
            // Header only: a one-word record whose single field is its masked first word.
            return Payload[0] & 0xFFFFFFF0;
        }

        public NegativeLeaf()
        {
        }
    }

    /// <summary>
    /// kernel type that represents information packed in 8B
    /// </summary>
    public class NegativePair : TaggedValue
    {
        public override int WordCount()
        {
            return 2;
        }

        public override int Direction()
        {
            return -1;
        }

        public override long HeaderBits()
        {
            return Payload[0] & 0xFFFFFFF0;
        }

        public override long SecondLongWord()
        {
            // Same 64-bit shift as ExtendedTriad, so the sign rule is the same.
            return (((Int64)Payload[1]) << 32);
        }

        public NegativePair()
        {
        }
    }
}

namespace NameUtilities
{
    /// <summary>
    /// kernel type that represents information packed in 12B
    /// </summary>
    public class NegativeTriple : TaggedValue
    {
        public override int WordCount()
        {
            return 3;
        }

        public override int Direction()
        {
            return -1;
        }

        public override long HeaderBits()
        {
            return Payload[0] & 0xFFFFFFF0;
        }

        public override long SecondLongWord()
        {
            // Word 1 is shifted here and word 2 is returned plainly by SecondaryWord.
            return (((Int64)Payload[1]) << 32);
        }

        public override uint SecondaryWord()
        {
            return Payload[2];
        }

        public NegativeTriple()
        {
        }
    }
}

namespace App.Sorting
{
    /// <summary>
    /// kernel type that represents information packed in 16B
    /// </summary>
    public class QuadValue : TaggedValue
    {
        public override int WordCount()
        {
            return 4;
        }

        public override int Direction()
        {
            return 1;
        }

        public override long HeaderBits()
        {
            return Payload[0] & 0xFFFFFFF0;
        }

        public override long SecondLongWord()
        {
            // QuadValue carries all four fields: header, shifted word 1, and plain words 2 and 3.
            return (((Int64)Payload[1]) << 32);
        }

        public override uint PrimaryWord()
        {
            return Payload[2];
        }

        public override uint SecondaryWord()
        {
            return Payload[3];
        }

        public QuadValue()
        {
        }
    }

    /// <summary>
    /// record with a list of typed values
    /// </summary>
    public class ArrayDecoder : TaggedValue
    {
        public override int WordCount()
        {
            // Bits 8 and up of the first word count the words that follow it. Example: 0x00000309
            // has nibble 9 (ArrayDecoder) and gives 1 + 3 = 4.
            return 1 + (int)(Payload[0] >> 8);
        }

        public long TypeStartPos
        {
            get
            {
                // Equal to WordCount, so TypeStartPos * 4 - 1 is the index of the record's last
                // byte, where the backward type scan begins.
                return this.WordCount();
            }
        }

        /// <summary>
        /// parse and return the values of the record
        /// </summary>
        /// <param name="offset">offset passed on to the string parser</param>
        /// <returns>the decoded values</returns>
        public Object[] ReadValues(long offset)
        {
            try
            {

                // Words are spread into bytes most significant first, the inverse of FromBytes.
                // The whole Payload is expanded even if it is longer than WordCount.
                byte[] contents = new byte[Payload.Length * 4];
                uint i = 0;
                for (var j = 0; j < Payload.Length; j++)
                {
                    // Payload[i / 4] is word j, since i grows by four per word.
                    contents[i] = (byte)((Payload[i / 4] >> 24) & 0xFF);
                    contents[i + 1] = (byte)((Payload[i / 4] >> 16) & 0xFF);
                    contents[i + 2] = (byte)((Payload[i / 4] >> 8) & 0xFF);
                    contents[i + 3] = (byte)((Payload[i / 4] >> 0) & 0xFF);

                    i += 4;
                }

                List<Object> ls = null;

                /// build the type list backwards
                List<Byte> typelist = new List<Byte>();
                bool foundT = false;
                int actualTypeListStartIndex = 0;
                // Walks backwards from the record's last byte over every byte after the first word
                // and collects type codes until a zero byte. actualTypeListStartIndex then counts
                // the bytes used, including that zero. If no zero is met, it stays 0 and every
                // scanned byte counts as a type.
                for (int k = 0; k < (this.WordCount() - 1) * 4; ++k)
                {
                    byte tempB = contents[TypeStartPos * 4 - 1 - k];
                    if (tempB == 0) foundT = true;
                    if (foundT == false)
                    {
                        typelist.Add(tempB);
                    }
                    else
                    {
                        actualTypeListStartIndex = k + 1;
                        break;
                    }
                }
                byte[] reversed_contents = new byte[Payload.Length * 4];
                uint index2=0;
                // Copies the bytes before the type list in reverse order, so values are read from
                // the record's end toward its start. Multi-byte values reach BitConverter, which
                // reads in machine byte order, with their bytes flipped. Example: with types 08 02
                // and then 00 as the last three bytes, the first four reversed bytes give the
                // Int32 and the next one the bool.
                for (int k = (int)(TypeStartPos * 4 - 1 - actualTypeListStartIndex); k >= 0; --k)
                {
                    reversed_contents[index2] = contents[k];
                    index2++;
                }

                actualTypeListStartIndex = 0;
                ls = new List<Object>();
                // Codes are used in the order found, nearest the end first, and each one consumes
                // bytes from the front of reversed_contents. Codes 2 to 5 take 1 byte; 6 and 7
                // take 2; 8, 9, 0x0c, 0x0f and 0x18 take 4; 0x0a, 0x0b, 0x0d, 0x19 and 0xfe take
                // 8; 0xff takes 16. 0x0e and 0x11 take a length found in the data.
                foreach (byte b in typelist)
                {
                    byte tempB = reversed_contents[actualTypeListStartIndex];
                    if (b == 0x00)
                    {
                        ls.Add("null");
                        ///nothing to do, no data
                    }
                    else if (b == 0x02)
                    {
                        ls.Add(Convert.ToBoolean(tempB));
                        actualTypeListStartIndex++;
                    }
                    else if (b == 0x03)
                    {

                        ls.Add(Convert.ToChar((byte)tempB));
                        actualTypeListStartIndex++;

                    }
                    else if (b == 0x04)
                    {

                        ls.Add((sbyte)tempB);
                        actualTypeListStartIndex++;

                    }
                    else if (b == 0x05)
                    {

                        ls.Add(Convert.ToByte(tempB));
                        actualTypeListStartIndex++;


                    }
                    else if (b == 0x06)
                    {

                        ls.Add(BitConverter.ToInt16(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 2;

                    }
                    else if (b == 0x07)
                    {
                        ls.Add(BitConverter.ToUInt16(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 2;

                    }
                    else if (b == 0x08)
                    {
                        ls.Add(BitConverter.ToInt32(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 4;
                    }
                    else if (b == 0x09)
                    {
                        ls.Add(BitConverter.ToUInt32(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 4;

                    }
                    else if (b == 0x0a)
                    {
                        ls.Add(BitConverter.ToInt64(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 8;


                    }
                    else if (b == 0x0b)
                    {
                        ls.Add(BitConverter.ToUInt64(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 8;

                    }
                    else if (b == 0x0c)
                    {

                        ls.Add(BitConverter.ToSingle(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 4;
                    }
                    else if (b == 0x0d)
                    {

                        ls.Add(BitConverter.ToDouble(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 8;

                    }
                    else if (b == 0x0e)
                    {
                        // ReadUnicodeString advances the index past the text and its terminator.
                        // offset caps how many characters are shown.
                        ls.Add(ReadUnicodeString(reversed_contents, ref actualTypeListStartIndex, offset).ToString());
                    }

                    else if (b == 0x0f)
                    {
                        // The four bytes are skipped and "<n/a>" stands in for the value.
                        ls.Add(InfoNotAvailable);
                        actualTypeListStartIndex += 4;
                    }

                    else if (b == 0x11)
                    {
                        // ReadBoundedBytes moves the index past the two length bytes and the bytes
                        // it shows.
                        ls.Add(ReadBoundedBytes(reversed_contents, ref actualTypeListStartIndex));
                    }

                    else if (b == 0x1c)
                    {
                        /// no value is decoded for this type
                    }
                    else if (b == 0x18)
                    {
                        ls.Add(BitConverter.ToInt32(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 4;
                    }
                    else if (b == 0x19)
                    {
                        ls.Add(BitConverter.ToInt64(reversed_contents, actualTypeListStartIndex));
                        actualTypeListStartIndex += 8;
                    }
                    else if (b == 0xfe)
                    {

                        /// we get an offset up to +9223372036854775808 that should
                        /// not result in an overflow exception
                        /// so we use the normal int64 offset from the start of time
                        object res = null;
                        UInt64 tmp = BitConverter.ToUInt64(reversed_contents, actualTypeListStartIndex);

                        const UInt64 maxInstance = 9223372036854775808UL;

                        // Values above 2^63 are reduced by 2^63 so that Convert.ToInt64 accepts
                        // them. Exactly 2^63 is left as is, makes Convert.ToInt64 throw, and ends
                        // as FORMAT ERROR.
                        if (tmp > maxInstance)
                        {
                            tmp -= maxInstance;
                        }

                        Int64 finalValue = Convert.ToInt64(tmp);
                        try
                        {
                            try
                            {
                                // If FromBinary throws, the number is read as ticks. If that also
                                // throws, the exception leaves through the outer catch.
                                res = DateTime.FromBinary(finalValue);
                            }
                            catch
                            {
                                res = new DateTime(finalValue);
                            }
                        }
                        finally
                        {
                            actualTypeListStartIndex += 8;
                            ls.Add(res);

                        }
                    }
                    else if (b == 0xff)
                    {
                        // ReadDecimal consumes 16 bytes and moves the index on itself.
                        ls.Add(ArrayDecoder.ReadDecimal(reversed_contents, ref actualTypeListStartIndex));
                    }
                    else
                    {
                        // Unknown codes add "<n/a>" without consuming bytes.
                        ls.Add(InfoNotAvailable);
                    }
                }



                return ls.ToArray();
            }
            catch (Exception e)
            {
                
                // Any failure, such as an index past the array end, is wrapped with the original
                // as the inner exception.
                throw new ArgumentException("FORMAT ERROR", e);
            }
        }

        static public String ReadBoundedBytes(byte[] bytearr, ref int n)
        {

            // The two length bytes are read in array order and combined by BitConverter in machine
            // byte order. The result is "<len=N>{...}" with each byte as upper-case hex, separated
            // by spaces. Example on a little-endian machine: 02 00 AB CD gives "<len=2>{AB CD}". A
            // zero or negative length gives empty braces.
            byte[] LengthArr = new byte[2];

            LengthArr[0] = bytearr[n++];
            LengthArr[1] = bytearr[n++];
            Int16 length = BitConverter.ToInt16(LengthArr, 0);

            String Tmp_String = string.Format("<len={0}>", length);

            Tmp_String = Tmp_String + "{";

            for (int p = 0; p < length; ++p)
            {
                // Stops at the array end, so n advances by 2 plus the number of bytes actually
                // shown.
                if (n >= bytearr.Length)
                    break;
                Tmp_String += String.Format("{0:X2}", bytearr[n]);
                ++n;
                if (p < length - 1)
                    Tmp_String += " ";
            }
            Tmp_String += "}";
            return Tmp_String;
        }

        static public String ReadLengthBytes(byte[] bytearr, ref int n)
        {

            // Same output as ReadBoundedBytes, but there is no end check, so a length running past
            // the array throws IndexOutOfRangeException.
            Int16 length = BitConverter.ToInt16(bytearr, n);

            n = n + 2;

            String Tmp_String = string.Format("<len={0}>", length);

            Tmp_String = Tmp_String + "{";

            for (int p = 0; p < length; ++p)
            {
                Tmp_String += string.Format("{0:X2}", bytearr[n]);
                ++n;
                if (p < length - 1)
                    Tmp_String += " ";
            }
            Tmp_String += "}";
            return Tmp_String;
        }

        static public String ReadUnicodeString(byte[] bytearr, ref int n, long offset)
        {

                // maxtolook is the byte limit for offset UTF-16 characters. Convert.ToInt32 throws
                // if 2 * offset is outside int range.
                int maxtolook = Convert.ToInt32(2 * offset);

                bool foundarg =false;

                int EndofString=0;
                // Looks for the first two zero bytes in a row from n, and EndofString stops at the
                // second of them. Example: 41 00 42 00 00 00 stops at 4. Without such a pair,
                // reading runs to the array end and throws.
                for (EndofString = 0; EndofString < bytearr.Length; EndofString++)
                {
                    if (bytearr[n + EndofString] == 0x00)
                    {
                        if (foundarg)
                            break;
                        else
                            foundarg = true;
                    }
                    else
                    {
                        foundarg = false;
                    }
                }

                int stringLenInBytes = 0;
                int StringlenEncoding = 0;
                foundarg = false;

                // Text longer than maxtolook bytes is cut. The result is "<len=L>{text...}", where
                // L is the four-byte field after the shown part, and n moves past the shown bytes,
                // that field and two more bytes. Example: offset 3 shows 6 bytes and advances n by
                // 12.
                if (EndofString > maxtolook)
                {
                    StringlenEncoding = 4;
                    if(StringlenEncoding == 2)
                        stringLenInBytes = BitConverter.ToUInt16(bytearr, n + maxtolook);
                    else
                    {
                        StringlenEncoding = 4;
                        stringLenInBytes = BitConverter.ToInt32(bytearr, n + maxtolook);
                    }

                    // Reads from n; the length field above is read at n + maxtolook, just after
                    // the shown text.
                    String ret = Encoding.Unicode.GetString(bytearr,n, maxtolook);

                    String Tmp_String = string.Format("<len={0}>", stringLenInBytes);

                    Tmp_String = Tmp_String + "{" + ret.ToString() + "...}";

                    n = n + (maxtolook + StringlenEncoding + 2);
                    return Tmp_String;
                }
                else
                {
                    // Short text: EndofString bytes are decoded, and n moves two bytes per
                    // character plus two for the zero pair. The label counts characters. Example
                    // above: "AB", <len=2>, n advances 6.
                    String ret = Encoding.Unicode.GetString(bytearr, n, EndofString);
                    if (ret.Length == 0)
                    {

                        String Tmp_String = string.Format("<len={0}>", ret.Length);

                        Tmp_String = Tmp_String + "{" + ret.ToString() + "}";

                        n = n + (ret.Length * 2 + 2);
                        return Tmp_String;
                    }
                    else
                    {
                        String Tmp_String = string.Format("<len={0}>", ret.Length);

                        Tmp_String = Tmp_String + "{" + ret.ToString() + "}";

                        n = n + (ret.Length * 2 + 2);
                        return Tmp_String;
                    }
                }
        }

        /// <summary>
        /// Reads four Int32 values in a row and advances n by 16. Decimal(int[]) takes the low,
        /// middle, high and flags words in that order, so src[2] becomes low, src[3] middle, src[1]
        /// high and src[0] the flags. Flags that do not fit the sign-and-scale layout make the
        /// constructor throw ArgumentException.
        /// </summary>
        static public Decimal ReadDecimal(byte[] bytearr,ref int n)
        {
            /// decimal (not sure about the order, though, but very likely
            int[] src = new int[4];
            int[] dst = new int[4];
            for (int k = 0; k < 4; ++k)
            {

                int tmp = BitConverter.ToInt32(bytearr, n);
                src[k] = tmp;
                n += 4;

            }

            dst[0] = src[2]; /// hi
            dst[1] = src[3]; /// medium
            dst[2] = src[1]; /// lo
            dst[3] = src[0]; /// lo
            return new Decimal(dst);
        }

        public override bool IsTerminal()
        {
            // Marks the record as decoded whole, like ValueDecoder.
            return true;
        }

        public ArrayDecoder()
        {
        }
    }

    /// <summary>
    /// record with a single typed value
    /// </summary>
    public class ValueDecoder : TaggedValue
    {
        public override int WordCount()
        {
            // Same length rule as ArrayDecoder: 1 plus bits 8 and up of the first word.
            return 1 + (int)(Payload[0] >> 8);
        }

        public long TypeStartPos
        {
            get
            {
                return this.WordCount();
            }
        }

        /// <summary>
        /// Decodes one value. The type code is the record's last byte, and the value comes from the
        /// bytes before the last two, reversed as in ArrayDecoder.ReadValues. Each branch returns
        /// at once.
        /// </summary>
        public Object ReadValue(long offset)
        {
            try
            {
                // Default result, returned for code 0x1c and any unknown code. Unlike ReadValues,
                // which adds nothing for 0x1c, this returns "<n/a>".
                Object ret = InfoNotAvailable;
                byte[] contents = new byte[Payload.Length * 4];
                int index = 0;
                for (int i = 0; i < Payload.Length; i++)
                {
                    // Payload[index / 4] is word i, since index grows by four per word.
                    contents[index] = (byte)((Payload[index / 4] >> 24) & 0xFF);
                    contents[index + 1] = (byte)((Payload[index / 4] >> 16) & 0xFF);
                    contents[index + 2] = (byte)((Payload[index / 4] >> 8) & 0xFF);
                    contents[index + 3] = (byte)((Payload[index / 4] >> 0) & 0xFF);

                    index += 4;
                }

                int actualTypeListStartIndex = 0;

                // A single type byte at the record's end; no list is scanned.
                byte lastbyte = contents[TypeStartPos * 4 - 1];
                #region returnValue
                // Starting the reversed copy two bytes before the end skips the type byte and the
                // byte before it. Example: a 3-word record has bytes 0 to 11, byte 11 is the type,
                // and reversed_contents starts with byte 9.
                actualTypeListStartIndex = 2;
                byte[] reversed_contents = new byte[Payload.Length * 4];
                index = 0;
                for (int l = (int)(TypeStartPos * 4 - 1 - actualTypeListStartIndex); l >= 0; --l)
                {
                    reversed_contents[index] = contents[l];
                    index++;
                }

                actualTypeListStartIndex = 0;

                // The first value byte, used by the one-byte codes 2 to 5.
                byte realLastRetValue = reversed_contents[actualTypeListStartIndex];
                if (lastbyte == 0x00)
                {
                    ret = "null";
                    ///nothing to do, no data
                    return ret;
                }
                else if (lastbyte == 0x02)
                {
                    ret = Convert.ToBoolean(realLastRetValue);
                    actualTypeListStartIndex++;

                    return ret;
                }
                else if (lastbyte == 0x03)
                {

                    ret = Convert.ToChar(realLastRetValue);
                    actualTypeListStartIndex++;

                    return ret;

                }
                else if (lastbyte == 0x04)
                {

                    ret = (sbyte)realLastRetValue;
                    actualTypeListStartIndex++;

                    return ret;

                }
                else if (lastbyte == 0x05)
                {

                    ret = (Convert.ToByte(realLastRetValue));
                    actualTypeListStartIndex++;

                    return ret;

                }
                else if (lastbyte == 0x06)
                {

                    ret = (BitConverter.ToInt16(reversed_contents, actualTypeListStartIndex));
                    actualTypeListStartIndex += 2;

                    return ret;

                }
                else if (lastbyte == 0x07)
                {
                    ret = (BitConverter.ToUInt16(reversed_contents, actualTypeListStartIndex));
                    actualTypeListStartIndex += 2;

                    return ret;

                }
                else if (lastbyte == 0x08)
                {
                    ret = (BitConverter.ToInt32(reversed_contents, actualTypeListStartIndex));
                    actualTypeListStartIndex += 4;

                    return ret;
                }
                else if (lastbyte == 0x09)
                {
                    ret = BitConverter.ToUInt32(reversed_contents, actualTypeListStartIndex);
                    actualTypeListStartIndex += 4;

                    return ret;

                }
                else if (lastbyte == 0x0a)
                {
                    ret = (BitConverter.ToInt64(reversed_contents, actualTypeListStartIndex));
                    actualTypeListStartIndex += 8;

                    return ret;
                }
                else if (lastbyte == 0x0b)
                {
                    ret = (BitConverter.ToUInt64(reversed_contents, actualTypeListStartIndex));
                    actualTypeListStartIndex += 8;

                    return ret;

                }
                else if (lastbyte == 0x0c)
                {

                    ret = (BitConverter.ToSingle(reversed_contents, actualTypeListStartIndex));
                    actualTypeListStartIndex += 4;

                    return ret;
                }
                else if (lastbyte == 0x0d)
                {

                    ret = (BitConverter.ToDouble(reversed_contents, actualTypeListStartIndex));
                    actualTypeListStartIndex += 8;

                    return ret;
                }
                else if (lastbyte == 0x0e)
                {
                    // The string reader starts at index 0 of the reversed bytes. offset caps the
                    // characters shown, exactly as in ReadValues.
                    ret = ArrayDecoder.ReadUnicodeString(reversed_contents, ref actualTypeListStartIndex, offset).ToString();
                    return ret;
                }

                else if (lastbyte == 0x0f)
                {
                    ret = InfoNotAvailable;
                    actualTypeListStartIndex += 4;
                    return ret;
                }

                else if (lastbyte == 0x11)
                {
                    // Same hex rendering as in ReadValues, with the two length bytes read first
                    // from the reversed data.
                    ret = (ArrayDecoder.ReadBoundedBytes(reversed_contents, ref actualTypeListStartIndex));
                    return ret;
                }

                else if (lastbyte == 0x1c)
                {
                    /// no value is decoded for this type
                    return ret;
                }
                else if (lastbyte == 0x18)
                {
                    ret = BitConverter.ToInt32(reversed_contents, actualTypeListStartIndex);
                    actualTypeListStartIndex += 4;
                    return ret;
                }
                else if (lastbyte == 0x19)
                {
                    ret = BitConverter.ToInt64(reversed_contents, actualTypeListStartIndex);
                    actualTypeListStartIndex += 8;
                    return ret;
                }
                else if (lastbyte == 0xfe)
                {

                    /// we get an offset up to +9223372036854775808 that should
                    /// not result in an overflow exception
                    /// so we use the normal int64 offset from the start of time
                    UInt64 tmp = BitConverter.ToUInt64(reversed_contents, actualTypeListStartIndex);

                    // Same 2^63 reduction and ticks fallback as in ReadValues. Exactly 2^63 also
                    // ends as FORMAT ERROR here.
                    const UInt64 maxInstance = 9223372036854775808UL;

                    if (tmp > maxInstance)
                    {
                        tmp -= maxInstance;
                    }

                    Int64 finalValue = Convert.ToInt64(tmp);
                    try
                    {
                        try
                        {
                            ret = DateTime.FromBinary(finalValue);
                        }
                        catch
                        {
                            ret = new DateTime(finalValue);
                        }
                    }
                    finally
                    {
                        actualTypeListStartIndex += 8;
                    }
                    return ret;
                }
                else if (lastbyte == 0xff)
                {
                    // Reads 16 bytes from the front of the reversed data with the same word
                    // reordering.
                    ret = ArrayDecoder.ReadDecimal(reversed_contents, ref actualTypeListStartIndex);
                    return ret;
                }
                else
                {
                    return ret;
                }
                #endregion
            }
            catch (Exception e)
            {
                
                // Wraps any failure, keeping the original as the inner exception, as ReadValues
                // does.
                throw new ArgumentException("FORMAT ERROR", e);
            }
        }

        public override bool IsTerminal()
        {
            // Marks the record as decoded whole, like ArrayDecoder.
            return true;
        }

        public ValueDecoder()
        {
        }
    }
}
