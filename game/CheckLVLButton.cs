/*
 * A component that only exposes a text asset slot, next to a helper that extracts an RSA modulus
 * and exponent from a Base64 public key. The helper reaches Mono's ASN.1 parser through reflection
 * by type name, so it depends on that type resolving at run time.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using UnityEngine;

public class CheckLVLButton: MonoBehaviour {
	public TextAsset ServiceBinder;
	
}
internal class RSA {
    public static void SimpleParseASN1(string publicKey,
                                       ref byte[] modulus, ref byte[] exponent) {
        byte[] key_data = Convert.FromBase64String(publicKey);
        // If this type cannot be resolved, the value is null and the reflection calls below throw.
        Type asn1 = Type.GetType("Mono.Security.ASN1");

        // ASN sequence.
        ConstructorInfo ctor = asn1.GetConstructor(new [] { typeof(byte[]) });
        PropertyInfo val_prop = asn1.GetProperty("Value");
        PropertyInfo item_prop = asn1.GetProperty("Item");
        object seq = ctor.Invoke(new object[] { key_data });
        // In an X.509 public key structure, element 1 is a bit string whose first content byte
        // counts unused bits, so that byte is dropped before the rest is parsed again as a
        // sequence.
        object orig_value_0 = item_prop.GetValue(seq, new object[] { 1 });

        // Strip the first byte and sub sequence.
        byte[] orig_value_0_bytes = (byte[])val_prop.GetValue(orig_value_0, null);
        byte[] sub_seq = new byte[orig_value_0_bytes.Length - 1];
        Array.Copy(orig_value_0_bytes, 1, sub_seq, 0, orig_value_0_bytes.Length - 1);
        seq = ctor.Invoke(new object[] { sub_seq });

        // Integer values.
        object int_value1 = item_prop.GetValue(seq, new object[] { 0 });
        object int_value2 = item_prop.GetValue(seq, new object[] { 1 });
        modulus = (byte[])val_prop.GetValue(int_value1, null);
        exponent = (byte[])val_prop.GetValue(int_value2, null);
    }
}
