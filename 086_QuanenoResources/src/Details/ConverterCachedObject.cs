/*
 * Keys a cached conversion by its source resource and optional config, keeps the last result,
 * disposes that result along with the key, and checks whether source and output are still current.
 */
namespace Quaneno.Resources.Details {
  using System;
  using System.Threading;

  sealed class ConverterCachedObject : IEquatable<ConverterCachedObject>, IDisposable {
    public readonly ResourceConvertConfig ConvertConfigure;

    public readonly Resource ResourceSource;

    public IResourceConvertResult LastResult;

    public ConverterCachedObject(Resource resource, ResourceConvertConfig convertConfig) {
      if (resource == null)
        throw new ArgumentNullException("resource");
      ResourceSource = resource;
      ConvertConfigure = convertConfig;
    }

    public void Dispose() {
      if (LastResult is IDisposable)
        ((IDisposable)LastResult).Dispose();
    }

    public bool Equals(ConverterCachedObject other) {
      if (other == null)
        return false;
      if (!ResourceSource.Equals(other.ResourceSource))
        return false;
      // When this object's config is null, the other object's config is not compared, so only the
      // resources need to match.
      if ((ConvertConfigure != null) && !ConvertConfigure.Equals(other.ConvertConfigure))
        return false;
      return true;
    }

    public override bool Equals(object obj) {
      return Equals(obj as ConverterCachedObject);
    }

    public override int GetHashCode() {
      var result = ResourceSource.GetHashCode();
      // A null config adds nothing, so the hash is just the resource hash.
      if (ConvertConfigure != null)
        result = result ^ ConvertConfigure.GetHashCode();
      return result;
    }

    /// <summary>
    /// LastResult must be set before this call; a stale source returns false before the output is
    /// checked.
    /// </summary>
    public bool IsUpToDate(IServiceProvider provider, CancellationToken cancel) {
      return ResourceSource.IsUpToDate(provider, cancel)
        && LastResult.OutputExists();
    }
  }
}
