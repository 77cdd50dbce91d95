using System.Collections;
/// <summary>
/// 简单录制接口
/// </summary>
public interface ICodeSimpleRecord
{
    /// <summary>
    /// Only encoding is declared here, with no matching decode.
    /// </summary>
    ArrayList EncodeSimple();
}
