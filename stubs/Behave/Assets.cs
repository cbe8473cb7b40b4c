/*
 * Stand-in for the Behave asset interface (Behave.Assets): the serialized data of a behaviour
 * library asset and its path, which the game's BehaveAsset implements.
 */
namespace Behave.Assets
{
    public interface IBehaveAsset
    {
        byte[] Data { get; set; }
        string Path { get; }
    }
}
