/*
 * Static helpers that turn raw bytes into other forms: a byte array into a marshalled structure,
 * bytes into colon-hex or dotted-decimal text, and dotted-decimal text back into bytes. One helper
 * also trims the first three and last two bytes from an array. They keep no state, so each call
 * stands alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;

namespace PirnterUtility.Tool
{
    class ConvertTool
    {
        /// <summary>
        /// Always fills exactly Marshal.SizeOf(type) bytes of unmanaged memory before marshalling:
        /// a shorter array is zero-padded and a longer one is cut to that size. For a 4-byte struct
        /// and the array {1,2}, the memory holds 1,2,0,0.
        /// </summary>
        public static object BytesToStruct(byte[] bytes, Type type)
        {
            //得到結構體的大小
            int size = Marshal.SizeOf(type);
            // Starts at IntPtr.Zero so the finally block can free it even when allocation never
            // ran; freeing IntPtr.Zero does nothing.
            IntPtr structPtr = IntPtr.Zero;
            try
            {
                {
                    //byte數組長度小於結構體的大小
                    if (bytes.Length < size)
                    {
                        //分配結構體大小的內存空間
                        structPtr = Marshal.AllocHGlobal(size);
                        //將byte數組拷到分配好的內存空間
                        Marshal.Copy(bytes, 0, structPtr, bytes.Length);
                        for(int i = 0; i < bytes.Length; i++)
                        {
                            Marshal.WriteByte(structPtr, i, bytes[i]);
                        }
                        // Bytes past the end of the array are set to zero, because AllocHGlobal
                        // memory is not cleared.
                        for (int i = bytes.Length; i < size; i++)
                        {
                            Marshal.WriteByte(structPtr, i, 0);
                        }
                        //將內存空間轉換為目標結構體
                        return Marshal.PtrToStructure(structPtr, type);
                    }
                    //分配結構體大小的內存空間
                    structPtr = Marshal.AllocHGlobal(size);
                    //將byte數組拷到分配好的內存空間
                    Marshal.Copy(bytes, 0, structPtr, size);
                    for (int i = 0; i < size; i++)
                    {
                        Marshal.WriteByte(structPtr, i, bytes[i]);
                    }
                    //將內存空間轉換為目標結構體
                    return Marshal.PtrToStructure(structPtr, type);
                }
            }
            finally
            {
                //釋放內存空間
                Marshal.FreeHGlobal(structPtr);
            }
        }
        /// <summary>
        /// With MAC, each byte becomes two uppercase hex digits joined by colons, so {0x0A,0xFF}
        /// gives 0A:FF. Any other type gives decimal joined by dots, so {192,168,1,10} gives
        /// 192.168.1.10. An empty array returns null.
        /// </summary>
        public static string getCombineValue(byte[] data,string dataType)
        {
            string combineValue = null;
            for (int i = 0; i < data.Length; i++)
            {
                if (dataType == "MAC")
                {
                    if (i == (data.Length - 1))
                        combineValue += data[i].ToString("X2");
                    else
                        combineValue += data[i].ToString("X2") + ":";
                }
                else
                {
                    if (i == (data.Length - 1))
                        combineValue += data[i].ToString("");
                    else
                        combineValue += data[i].ToString("") + ".";
                }
            }
            return combineValue;
        }
        /// <summary>
        /// Drops the last two bytes and the first three, so the array needs at least five bytes;
        /// from eight bytes, original indices 3 to 5 remain. The second RemoveAt uses Length-2,
        /// which is the new last index after the first removal.
        /// </summary>
        public static byte[] removeRedundantByte(byte[] recBuffer)
        {
            List<byte> removed = recBuffer.ToList();
           
            removed.RemoveAt(recBuffer.Length-1);//remove last byte
            removed.RemoveAt(recBuffer.Length-2);
            removed.RemoveAt(0);//remove first byte
            removed.RemoveAt(0);
            removed.RemoveAt(0);
            return removed.ToArray();
        }
        public static byte[] StringToHexToByteArray(string datastring)
        {
            //字串以小數點做切割成陣列,若字串小於3碼,HEXValue會補0,在合成1個字串
            string HEXValue = String.Concat(datastring.Split('.').Select(x => int.Parse(x).ToString("X2")));
            //先把空白的地方去掉
            string afterConvert = HEXValue.Replace(" ", "");
            byte[] intarray = null;
            //16進位字串轉換為byte陣列
            try
            {
                intarray = Enumerable.Range(0, afterConvert.Length).Where(x => x % 2 == 0)
             .Select(x => Convert.ToByte(afterConvert.Substring(x, 2), 16))
             .ToArray();
            }
            catch (Exception ex)
            {
                // When a hex pair cannot be read, the localized HexStringError resource is shown
                // and null is returned.
                MessageBox.Show(Application.Current.FindResource("HexStringError") as string);
            }

            return intarray;
        }
    }
}
