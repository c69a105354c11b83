/*
 * Loads assets out of the bundles indexed by AssetBundleHandler, and loads scenes by name. A name
 * is lowercased and looked up in gameAssets; a miss falls back to an entry named null in the same
 * folder, then to a top-level null entry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

class Library {
    private static string getExtension<T>() {
        return getExtension(typeof(T));
    }
    private static string getExtension(Type T) {
        if(T == typeof(GameObject)) {
            return ".prefab";
        }else if(T == typeof(Sprite)) {
            return ".png";
        }else if(T == typeof(Material)) {
            return ".mat";
        }else if(T == typeof(AudioClip)) {
            return ".wav";
        }
        return ".error";
    }
	public static T LoadAsset<T>(string name) where T : UnityEngine.Object {
        return LoadAsset(name, typeof(T)) as T;
    }
    public static UnityEngine.Object LoadAsset(string name, Type T) {
        name = name.ToLower();
        KeyValuePair<int, string> path;
        if(AssetBundleHandler.gameAssets.ContainsKey(name)){
            path = AssetBundleHandler.gameAssets[name];
        }else{
            // Cuts off the last segment: for items/cat the 3-character segment cat is removed from
            // the 9-character name, giving items/ and the key items/null.
            if(AssetBundleHandler.gameAssets.ContainsKey(name.Substring(0, name.Length - name.Split('/')[name.Split('/').Length-1].Length)+"null")){
                path = AssetBundleHandler.gameAssets[name.Substring(0, name.Length - name.Split('/')[name.Split('/').Length-1].Length)+"null"];
            }else{
                // Throws KeyNotFoundException if there is no top-level null entry.
                path = AssetBundleHandler.gameAssets["null"];
            }
        }
        return AssetBundleHandler.gameBundles[path.Key].LoadAsset(path.Value, T);
    }

    public static GameObject LoadAsset(string name) {
        return LoadAsset<GameObject>(name);
    }

    public static void LoadScene(string name, bool tween = true){
        // The tween argument is overwritten, so only enableAssetdb decides whether the scene
        // loads.
        tween = false;
        if(!tween){
            if(!AssetBundleHandler.enableAssetdb){
                SceneManager.LoadScene(name);
            }
        }
    }
}
