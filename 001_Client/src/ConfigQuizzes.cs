using System;

/// <summary>
/// Quiz question; answer and addition are split from list cells.
/// </summary>
public class ConfigQuizzes : ConfigBase
{
    /// <summary>
    /// 题目类型[1:提问类,2:填空类,3:选择类]
    /// </summary>
    public Int32 type;

    /// <summary>
    /// 题目
    /// </summary>
    public String heading;

    /// <summary>
    /// 答案[字符串数组]
    /// </summary>
    public String[] answer;

    /// <summary>
    /// 描述[字符串数组]
    /// </summary>
    public String[] addition;
}
