/*
 * Creates provisioning hashes from a seed with HMAC-SHA1 and stores them under one PlayerPrefs
 * key. isProvisioned returns true for every seed, so provisionKey returns at its first check.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    public const string ProvisionKey = "Provisioned World";
    private const string key = "YOUR_HMAC_KEY_HERE";

	public string MoVendWorldProduct;
	public string MoVendAppId;
	public string MoVendAppKey;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Computes an HMAC-SHA1 digest of the seed's UTF-8 bytes and returns it as Base64. The 20-byte
    /// digest becomes a 28-character string.
    /// </summary>
    private string hash(string seed)
    {
        Byte[] encKey = Encoding.UTF8.GetBytes(key);
        Debug.Log("Length of key is " + encKey.Length);
        HMACSHA1 h = new HMACSHA1(encKey);
        Byte[] hb = h.ComputeHash(Encoding.UTF8.GetBytes(seed));
        return Convert.ToBase64String(hb);
    }

    public bool isProvisioned(string seed)
    {
        return true;
    }

    public void provisionKey(string seed)
    {
        //Completely disabled
        if (isProvisioned(seed)) return;

        string provisionHashStr = PlayerPrefs.GetString(ProvisionKey, string.Empty);
        
        string newKeyHash = hash(seed);
        // Hashes are joined with commas. Starting from an empty stored string, the result begins
        // with a comma.
        provisionHashStr = provisionHashStr + "," + newKeyHash;
        PlayerPrefs.SetString(ProvisionKey, provisionHashStr);
        PlayerPrefs.Save();
    }

    public bool purchaseKey(string seed)
    {
		return false;
    }
}
