/*
 * Shared Spine runtime types: enums for attachment kinds, blend modes, path position, rotate and
 * spacing modes and texture wrap. The interfaces cover updatable objects, constraints that expose
 * an Order, and a loader that loads an atlas page texture from a path and unloads a texture
 * object.
 */
namespace Spine
{
    public enum AttachmentType
    {
        Region,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path
    }

    public enum BlendMode
    {
        normal,
        additive,
        multiply,
        screen
    }

    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }
}
