// Stand-in for the AssetBundleManager sample scripts: there are no asset bundles here, so an
// asset is loaded from Assets/Resources through Resources.Load (as "<bundle>/<asset>", else
// "<asset>"), with a blank placeholder object where there is nothing; a level is loaded as the
// scene of that name. Operations are IEnumerators a coroutine can wait on.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public abstract bool IsDone();
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        private readonly UnityEngine.Object asset;

        public AssetBundleLoadAssetOperation(UnityEngine.Object asset)
        {
            this.asset = asset;
        }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return asset as T;
        }

        public override bool IsDone()
        {
            return true;
        }
    }

    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        private readonly AsyncOperation operation;

        public AssetBundleLoadLevelOperation(AsyncOperation operation)
        {
            this.operation = operation;
        }

        public override bool IsDone()
        {
            return operation == null || operation.isDone;
        }
    }

    public class AssetBundleManager : MonoBehaviour
    {
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            UnityEngine.Object asset = Resources.Load(assetBundleName + "/" + assetName, type);
            if (asset == null)
            {
                asset = Resources.Load(assetName, type);
            }
            return new AssetBundleLoadAssetOperation(asset);
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            return new AssetBundleLoadLevelOperation(SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single));
        }
    }
}
