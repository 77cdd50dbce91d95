using System.Collections;

/// <summary>
/// 录制接口
/// </summary>
public interface ICodeRecord
{
    /// <summary>
    /// Encode and Decode use an untyped ArrayList, so both sides must agree on element order and
    /// types.
    /// </summary>
    ArrayList Encode();

    void Decode(ArrayList code);
}
