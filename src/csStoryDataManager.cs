/*
 * Caches story assets in three string-keyed dictionaries, one each for UIAtlas, SsAnimation and
 * Texture objects, filled through the set methods and read through the get and isHave methods.
 * Unloading takes one of two routes. Unload removes one key from all three caches or clears them
 * all. The key-set route snapshots the current keys with copyKeyList, drops the keys to keep with
 * UnloadAllWithoutArray, and then removes whatever keys remain. Both routes can end with
 * Resources.UnloadUnusedAssets and GC.Collect, so assets no longer referenced by the caches can be
 * released.
 */
using UnityEngine;
 using System;
 using System.Security.Cryptography;
 using System.Collections.Generic;
 
 public class csStoryDataManager
 {
     private bool isTest = false;
 
     //Data
     public Dictionary<string, UIAtlas> dictAtlasDatas = new Dictionary<string, UIAtlas>();
     /// <summary>
     /// Each asset kind has its own dictionary, so the same key can appear in more than one;
     /// Unload(key) checks all three for that reason.
     /// </summary>
     public Dictionary<string, SsAnimation> dictAnimDatas = new Dictionary<string, SsAnimation>();
     public Dictionary<string, Texture> dictTexDatas = new Dictionary<string, Texture>();
 
 

     //key list
   
     private HashSet<string> _listAtlasKey = new HashSet<string>();
     /// <summary>
     /// These are the keys waiting to be unloaded. copyKeyList fills them, UnloadAllWithoutArray
     /// takes out the keys to keep, and the Unload...FromHashSet methods unload the rest; being
     /// sets, repeated copies add no duplicates.
     /// </summary>
     private HashSet<string> _listAniKey = new HashSet<string>();
     private HashSet<string> _listTexKey = new HashSet<string>();
 
     //failed load list
     public List<string> listFailLoadList = new List<string>();




 
     void Start()
     {
 
     }
 

     /// <summary>
     /// Returns null when the key is absent; a null key makes TryGetValue throw
     /// ArgumentNullException, which is not caught here.
     /// </summary>
     public UIAtlas getAtlasDatas(string key)
     {
         string strkey = key;
         if (dictAtlasDatas != null)
         {
             UIAtlas value = null;
             if (dictAtlasDatas.TryGetValue(strkey, out value))
             {
                 return value;
             }
         }
         return null;
     }
 
     public SsAnimation getAnimDatas(string key)
     {
         string strkey = key;
        
         if (dictAnimDatas != null)
         {
             SsAnimation value = null;
             if (dictAnimDatas.TryGetValue(strkey, out value))
             {
                 return value;
             }
         }
 
         return null;
     }






     /// <summary>
     /// Reads .name on every stored value, so each cached entry is expected to be non-null.
     /// </summary>
     public void showLogDataList()
     {
         Debug.Log("--atlas--");
         foreach (string keys in dictAtlasDatas.Keys)
         {
             Debug.Log(keys + " - " + dictAtlasDatas[keys].name);
         }

         Debug.Log("--tex--");
         foreach (string keys in dictTexDatas.Keys)
         {
             Debug.Log(keys + " - " + dictTexDatas[keys].name);
         }

         Debug.Log("--ss--");
         foreach (string keys in dictAnimDatas.Keys)
         {
             Debug.Log(keys + " - " + dictAnimDatas[keys].name);
         }
     }




 
     public Texture getTexDatas(string key)
     {
         string strkey = key;
        
         if (dictTexDatas != null)
         {
             Texture value = null;
             if (dictTexDatas.TryGetValue(strkey, out value))
             {
                 return value;
             }
         }
 
         return null;
     }
 



     /// <summary>
     /// A null or empty key returns false before the dictionary is touched, so unlike the get
     /// methods these checks never throw on null.
     /// </summary>
     public bool isHaveAtlasData(string key)
     {
         if (string.IsNullOrEmpty(key) == true)
         {
             return false;
         }

         return dictAtlasDatas.ContainsKey(key);
     }

     public bool isHaveAniData(string key)
     {
         if (string.IsNullOrEmpty(key) == true)
         {
             return false;
         }

         return dictAnimDatas.ContainsKey(key);
     }

     public bool isHaveTexData(string key)
     {
         if (string.IsNullOrEmpty(key) == true)
         {
             return false;
         }

         return dictTexDatas.ContainsKey(key);
     }


     /// <summary>
     /// Returns true for an empty key, for a key found in any cache, and when the lookup throws;
     /// only a non-empty key missing from all three caches gives false.
     /// </summary>
     private bool isData(string key)
     {
         try
         {
             if (key == null || key.Length == 0)
             {
                 return true;
             }

             if (dictAtlasDatas.ContainsKey(key) == true)
             {
                 return true;
             }
             if (dictAnimDatas.ContainsKey(key) == true)
             {
                 return true;
             }
             if (dictTexDatas.ContainsKey(key) == true)
             {
                 return true;
             }

             return false;
         }
         catch (Exception E)
         {
             MyDebug.Log(E.ToString());
             return true;
         }
 
     }
 
     /// <summary>
     /// The first write wins: a duplicate key is ignored, not replaced, so unload the key first to
     /// swap its asset. A null key throws inside ContainsKey and is caught and logged.
     /// </summary>
     public void setAtlasDatas(string key, UIAtlas data)
     {
         try
         {
             if (dictAtlasDatas != null)
             {
                 if (dictAtlasDatas.ContainsKey(key) == true)
                 {
                     return;
                 }
 
                 dictAtlasDatas.Add(key, data);
             }
         }
         catch (Exception E)
         {
             MyDebug.Log(E.ToString());
         }
     }
 
 
     public void setAnimDatas(string key, SsAnimation data)
     {
         try
         {
             if (dictAnimDatas != null)
             {
                 if (dictAnimDatas.ContainsKey(key) == true)
                 {
                     return;
                 }
 
                 dictAnimDatas.Add(key, data);
             }
         }
         catch (Exception E)
         {
             MyDebug.Log(E.ToString());
         }
     }
 
     public void setTexDatas(string key, Texture data)
     {
         try
         {
             if (dictTexDatas != null)
             {
                 if (dictTexDatas.ContainsKey(key) == true)
                 {
                     return;
                 }
 
                 dictTexDatas.Add(key, data);
             }
         }
         catch (Exception E)
         {
             MyDebug.Log(E.ToString());
         }
     }



     /// <summary>
     /// Copies the pending set into the array form UnloadAtlas takes; the set itself is left
     /// filled, so its keys stay pending until clearKeyList.
     /// </summary>
     private void UnloadAtlasFromHashSet()
     {
         string[] keys = new string[_listAtlasKey.Count];
         _listAtlasKey.CopyTo(keys);
         UnloadAtlas(keys);
     }

     private void UnloadAniFromHashSet()
     {
         string[] keys = new string[_listAniKey.Count];
         _listAniKey.CopyTo(keys);
         UnloadSsAni(keys);
     }

     private void UnloadTexFromHashSet()
     {
         string[] keys = new string[_listTexKey.Count];
         _listTexKey.CopyTo(keys);
         UnloadTex(keys);
     }

     /// <summary>
     /// Keys with no cached entry are skipped. Setting top to null clears only the local variable;
     /// the asset's release is left to Resources.UnloadUnusedAssets after the dictionary drops its
     /// reference.
     /// </summary>
     public void UnloadAtlas(string[] keys)
     {
         UIAtlas top;
         foreach (string key in keys)
         {
             if (dictAtlasDatas != null)
             {
                 if(dictAtlasDatas.TryGetValue(key, out top))
                 {
                     top = null;
                     dictAtlasDatas.Remove(key);
                 }
             }
         }
     }

     public void UnloadSsAni(string[] keys)
     {
         SsAnimation top;
         foreach (string key in keys)
         {
             if (dictAnimDatas != null)
             {
                 if(dictAnimDatas.TryGetValue(key, out top))
                 {
                     top = null;
                     dictAnimDatas.Remove(key);
                 }
             }
         }
     }

     public void UnloadTex(string[] keys)
     {
         Texture top;
         foreach (string key in keys)
         {
             if (dictTexDatas != null)
             {
                 if(dictTexDatas.TryGetValue(key, out top))
                 {
                     top = null;
                     dictTexDatas.Remove(key);
                 }
             }
         }
     }
 
 
     /// <summary>
     /// With allObjects true, all three caches are cleared and key is ignored. Otherwise the key is
     /// removed from every cache that holds it: Unload("bg", false), with "bg" in the atlas and
     /// texture caches, removes both entries and leaves the animation cache unchanged.
     /// </summary>
     public void Unload(string key, bool allObjects)
     {
         try
         {
             if (allObjects && dictAtlasDatas != null)
             {
                 dictAtlasDatas.Clear();
             }
             else
             {
                 UIAtlas top;
                 if (dictAtlasDatas != null && dictAtlasDatas.TryGetValue(key, out top))
                 {
                     top = null;
                     dictAtlasDatas.Remove(key);
                 }
             }
 
 
             if (allObjects && dictAnimDatas != null)
             {
                 dictAnimDatas.Clear();
             }
             else
             {
                 SsAnimation top;
                 if (dictAnimDatas != null && dictAnimDatas.TryGetValue(key, out top))
                 {
                     top = null;
                     dictAnimDatas.Remove(key);
                 }
             }
 
             if (allObjects && dictTexDatas != null)
             {
                 dictTexDatas.Clear();
             }
             else
             {
                 Texture top;
                 if (dictTexDatas != null && dictTexDatas.TryGetValue(key, out top))
                 {
                     top = null;
                     dictTexDatas.Remove(key);
                 }
             }
 
             // Runs after the references are dropped, so the removed assets can be found unused;
             // this step runs on every call, even when nothing was removed.
             Resources.UnloadUnusedAssets();
             GC.Collect();
         }
         catch (Exception E)
         {
             MyDebug.Log(E.ToString());
         }
     }


     /// <summary>
     /// The empty key is never looked up because allObjects is true.
     /// </summary>
     public void clearData()
     {
         Unload("", true);
     }



     /// <summary>
     /// UnloadKeyList does not empty the sets. Without this, a later run would retry old keys,
     /// which only costs time because absent keys are skipped.
     /// </summary>
     public void clearKeyList()
     {
         _listAtlasKey.Clear();
         _listAniKey.Clear();
         _listTexKey.Clear();
     }

     /// <summary>
     /// Adds to whatever the sets already hold rather than replacing it, so keys from an earlier
     /// copy stay unless clearKeyList ran first.
     /// </summary>
     public void copyKeyList()
     {
         foreach (string key in dictAtlasDatas.Keys)
         {
             _listAtlasKey.Add(key);
         }

         foreach (string key in dictAnimDatas.Keys)
         {
             _listAniKey.Add(key);
         }

         foreach (string key in dictTexDatas.Keys)
         {
             _listTexKey.Add(key);
         }
     }

     /// <summary>
     /// Keeps the listed keys and unloads every other pending key. Example: after copyKeyList with
     /// atlases {A, B, C}, passing atlasKeys {B} unloads A and C. Listed keys that were never
     /// pending are ignored, while a null array throws, and nothing here catches it.
     /// </summary>
     public void UnloadAllWithoutArray(string[] atlasKeys, string[] texKeys, string[] aniKeys, bool isGC)
     {
         foreach (string key in atlasKeys)
         {
             _listAtlasKey.Remove(key);
         }

         foreach (string key in texKeys)
         {
             _listTexKey.Remove(key);
         }

         foreach (string key in aniKeys)
         {
             _listAniKey.Remove(key);
         }

         UnloadKeyList(isGC);
     }

     /// <summary>
     /// Unloads atlases, then animations, then textures; with isGC false, the entries leave the
     /// caches but no asset unload or collection is started.
     /// </summary>
     public void UnloadKeyList(bool isGC)
     {
         UnloadAtlasFromHashSet();
         UnloadAniFromHashSet();
         UnloadTexFromHashSet();
         if (isGC)
         {
             Resources.UnloadUnusedAssets();
             GC.Collect();
         }
     }
 
 }
