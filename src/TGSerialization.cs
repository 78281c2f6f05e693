/*
 * Turns a serializable object graph into a Base64 string through one shared BinaryFormatter and
 * back again. Deserialize expects text made by Serialize; Convert.FromBase64String throws
 * FormatException on invalid Base64.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using System.Security.Cryptography;

public class TGSerialization {

    public static BinaryFormatter binary_formater = new BinaryFormatter();

	public static string Serialize(object _obj)
    {
        MemoryStream _mem_st = new MemoryStream();

        binary_formater.Serialize(_mem_st, _obj);

        string res = Convert.ToBase64String(_mem_st.ToArray());

        if (String.IsNullOrEmpty(res))
            return String.Empty;

        return res;
    }

    public static object Deserialize(string str_serialized)
    {
        MemoryStream _mem_st = new MemoryStream(System.Convert.FromBase64String(str_serialized));

        return binary_formater.Deserialize(_mem_st);        
    }
}
