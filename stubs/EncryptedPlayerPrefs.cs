// Stand-in for the EncryptedPlayerPrefs plug-in, which can't be had here: it keeps ints in
// PlayerPrefs under a hashed key name, AES-encrypted with a key made from EncryptedPlayerPrefs.keys.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    public static void SetInt(string key, int value)
    {
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        byte[] secret = Cipher(key).EncryptCbc(BitConverter.GetBytes(value), iv);
        PlayerPrefs.SetString(Hash(key), Convert.ToBase64String(iv.Concat(secret).ToArray()));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string stored = PlayerPrefs.GetString(Hash(key), null);
        if (stored == null)
            return defaultValue;
        byte[] data = Convert.FromBase64String(stored);
        return BitConverter.ToInt32(Cipher(key).DecryptCbc(data.Skip(16).ToArray(), data.Take(16).ToArray()));
    }

    static string Hash(string key)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(keys[0] + key)));
    }

    static Aes Cipher(string key)
    {
        Aes aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("", keys) + key));
        return aes;
    }
}
