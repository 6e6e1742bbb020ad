namespace UnitySpineImporter
{
    /// <summary>
    /// The kinds of attachment a skin slot can hold, named as in the skeleton data.
    /// </summary>
    public enum AttachmentType
    {
        region,
        boundingbox,
        mesh,
        skinnedmesh
    }
}
