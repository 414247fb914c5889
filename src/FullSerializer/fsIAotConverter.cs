/*
 * Exposes, read-only, the model type a converter targets and its fsAotVersionInfo.
 */
namespace FullSerializer {
    public interface fsIAotConverter {
        System.Type ModelType { get; }
        fsAotVersionInfo VersionInfo { get; }
    }
}
