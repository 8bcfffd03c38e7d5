/*
 * Evaluates an expression in DataColumn expression syntax against values supplied through terms.
 * ParseExpression scans the text outside quoted strings and #...# literals and records each name,
 * aggregate call and Child or Parent reference as an AggregateTerm. It rewrites the aggregate and
 * related terms into bracketed column references. BuildTable then builds a one-row DataTable with
 * a column per distinct term name and a last column whose Expression is the rewritten text.
 * Evaluate copies the term values into that row and reads the computed result, running Parse and
 * BuildTable first if the table is not yet prepared.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Globalization;

namespace App.Data
{
/// <summary>
/// Shared settings for an expression: result type, case sensitivity, culture and the terms found by
/// Parse.
/// </summary>
internal abstract class ExpressionBase
{
    protected Type ExpressionType;
    protected bool CaseSensitive;
    protected bool SuppressedFlag;
    protected CultureInfo CultureValue = CultureInfo.InvariantCulture;
    protected ObjectCollection2 TermCollection = new ObjectCollection2();
internal ExpressionBase(Type type)
{
    ExpressionType = type;
}
internal ObjectCollection2 Terms{get{return TermCollection;}}
       /// <summary>
       /// Setting null falls back to the invariant culture, so the value is never null.
       /// </summary>
       internal CultureInfo Culture
        {
            get
            {
                return CultureValue;
            }
            set
            {
                if (value == null)
                {
                    CultureValue = CultureInfo.InvariantCulture;
                }
                else
                {
                    CultureValue = value;
                }
            }
        }
    internal bool CaseSensitiveOption{set{CaseSensitive = value;}}
    internal bool IsSuppressed{get{return SuppressedFlag;}set{SuppressedFlag = value;}}
    internal abstract void Parse();
    internal abstract void BuildTable();
internal abstract object Evaluate();
internal abstract string Text { get;}
}
internal class DataExpression : ExpressionBase
{
    // expresion
    string mText = "";

    // prepared
    DataTable mTable;
    bool mPrepared;
    /// <summary>
    /// Name of the computed column; BuildTable adds it last, and Evaluate reads the result from the
    /// last column.
    /// </summary>
    internal const string ResultColumnName = "_C1Data_Result";
    internal DataExpression(string expression, Type type)
    : base(type)
    {
        // Trimmed, so an expression of only whitespace counts as empty and makes BuildTable throw.
        mText = expression.Trim();
    }
    internal override void Parse()
    {
        ParseExpression();
    }

    internal override void BuildTable()
    {
        // fill columns and set up expression
        if ( mTable == null )
        {
            mTable = new DataTable();
            mTable.Locale = CultureInfo.InvariantCulture;
        }
        // Rows and columns are cleared so that a rebuild starts from an empty table.
        mTable.Rows.Clear();
        mTable.Columns.Clear();

        foreach (AggregateTerm aggr in TermCollection)
        {
            string name = aggr.Name;
            // A bracketed name such as "[Unit Price]" becomes "Unit Price"; "[]" is left as it is
            // because the length must exceed 2.
            if ( name.Length > 2 && name[0] == '[' && name[name.Length-1] == ']' )
            {
                name = name.Substring( 1, name.Length-2 );
            }
            // Terms with the same name share one column, and each term keeps that column's ordinal
            // in Index for Evaluate.
            aggr.Index = mTable.Columns.IndexOf( name );
            if ( aggr.Index == -1 )
            {
                aggr.Index = mTable.Columns.Add( name, aggr.ValueType ).Ordinal;
            }
        }
        mTable.Columns.Add( ResultColumnName, ExpressionType );
        mTable.Columns[mTable.Columns.Count-1].Expression = mText;

        // The single row is added before the empty-text check, so an empty expression leaves the
        // table built but mPrepared false.
        mTable.Rows.Add( mTable.NewRow() );
        if ( mText.Length == 0 )
        {
            throw new ExpressionException( DataObjectsResources.EmptyExpressionMessage );
        }
        mPrepared = true;
    }
    internal override object Evaluate()
    {
        if (!mPrepared)
        {
            Parse();
            BuildTable();
        }
        // Locale and case sensitivity are applied on every call, so changes made after the first
        // evaluation take effect.
        mTable.Locale = CultureValue;
        mTable.CaseSensitive = CaseSensitive;

        // copy row
        mTable.Rows[0].BeginEdit();
        // Term values are written between BeginEdit and EndEdit, and the computed last column is
        // read afterwards.
        foreach (AggregateTerm aggr in TermCollection)
        {
            mTable.Rows[0][aggr.Index] = aggr.Value;                
        }
        mTable.Rows[0].EndEdit();

        // compute the result
        return mTable.Rows[0][mTable.Columns.Count - 1];
    }

    /// <summary>
    /// Maps an aggregate or version code to its function name; any other code gives an empty
    /// string, which GetAggregate skips.
    /// </summary>
    internal static string AggregateName(DataTypeCode f)
    {
        if (f == DataTypeCode.Sum)
        {
            return "Sum";
        }
        if (f == DataTypeCode.Avg)
        {
            return "Avg";
        }
        if (f == DataTypeCode.Min)
        {
            return "Min";
        }
        if (f == DataTypeCode.Max)
        {
            return "Max";
        }
        if (f == DataTypeCode.Count)
        {
            return "Count";
        }
        if (f == DataTypeCode.StDev)
        {
            return "StDev";
        }
        if (f == DataTypeCode.Var)
        {
            return "Var";
        }
        if (f == DataTypeCode.Current)
        {
            return "Current";
        }
        if (f == DataTypeCode.BeforeChange)
        {
            return "BeforeChange";
        }
        if (f == DataTypeCode.Original)
        {
            return "Original";
        }
        return "";
    }

    // non-public
    void ParseExpression()
    {
        // Upper-cased copy used for the case-insensitive CHILD and PARENT matches. It is rebuilt
        // whenever mText is rewritten, so its indexes stay aligned with mText.
        string expr = mText.ToUpper(CultureInfo.InvariantCulture);
        string childWord = "CHILD";
        string parentWord = "PARENT";
        bool inQuote = false;
        bool inSharpQuote = false;
        for (int i = 0; i < mText.Length; i++)
        {
            char ch = mText[i];
            char nextCh = ( i == mText.Length-1 ? '\0' : mText[i+1]);

            // Two quotes in a row are skipped together, whether they escape a quote inside a
            // string or form an empty string. A single quote outside # literals toggles the string
            // state, and quote characters are never scanned as names.
            if (ch == '\'')
            {
                if (inSharpQuote)
                {
                    // do nothing
                }
                else if (nextCh == '\'') // quoted quota
                {
                    ++i;
                    continue;
                }
                else 
                { // un-quoted quota
                    inQuote = !inQuote;
                    continue;
                }
            }
            else if (ch == '#' && !inQuote)
            {
                // # opens or closes a date literal, but only outside single-quoted strings.
                inSharpQuote = !inSharpQuote;          
            }
               
            if (!inQuote && !inSharpQuote)
            {
                // A name starts at an identifier character or at '['; the text from exprStart
                // onward is later cut out as the term's text.
                if (NameHelper.IsIdentifierStart(ch)  || ch == '[')
                {
                    // begin of name
                    int exprStart = i;

                    // find the aggr function
                    DataTypeCode aggr;
                    // On success, i has moved past the function name, its '(' and the whitespace
                    // after it; otherwise i is unchanged.
                    aggr = GetAggregate(ref i);

                    if (aggr != DataTypeCode.None)
                    {
                        i = NameHelper.SkipWhitespace(mText, i); // skip spaces
                    }
                    // The CHILD attempt and the PARENT attempt both restart from here when they
                    // find no valid level.
                    int afterAggPos = i; // remember the position

                    int childLevel = 0, parentLevel = 0;
                    string[] parentColNames = null;
                    

                    // find the "child's"
                    for (int j = 0; j <= 1; ++j)
                    {
                        // CHILD is tried first and PARENT only if CHILD found nothing, so a term
                        // gets child levels or parent levels, never both.
                        string lwds = (j == 0 ? childWord : parentWord);
                        int level = 0;
                        // Each pass reads one CHILD or PARENT prefix, an optional relation name in
                        // parentheses and the '.' after it; the step then moves past the '.' and
                        // any whitespace.
                        for (
                            ; i < mText.Length &&
                                i + lwds.Length <= expr.Length &&
                                expr.Substring(i, lwds.Length) == lwds
                            ; ++i
                            , i = NameHelper.SkipWhitespace(mText, i))
                        {
                            int beg = i;
                            i += lwds.Length;
                            i = NameHelper.SkipWhitespace(mText, i);
                            string colName = "";
                            if (i < mText.Length && mText[i] == '(')
                            {
                                ++i;
                                i = NameHelper.SkipWhitespace(mText, i);
                                colName = NameHelper.ReadArgumentList(mText, ref i);
                                i = NameHelper.SkipWhitespace(mText, i);
                                // A missing ')' or an empty relation name abandons the whole
                                // prefix: i goes back to where it began and level goes back to 0.
                                if (mText[i] != ')' || colName.Length == 0)
                                {
                                    // error
                                    i = beg;
                                    level = 0;
                                    break;
                                }
                                ++i;
                                i = NameHelper.SkipWhitespace(mText, i);
                            }
                            ++level;
                            // Relation names accumulate one per level, and a level written without
                            // parentheses gets an empty name; "Parent.Parent.City" gives
                            // parentLevel 2 with names "" and "".
                            string[] ncn = new string[level];
                            if (parentColNames != null && level > 1)
                            {
                                Array.Copy(parentColNames, ncn, level-1);
                            }
                            ncn[level-1] = colName;
                            parentColNames = ncn;

                            // A prefix must be followed by '.', so a name such as CHILDREN matches
                            // CHILD but then fails here and is read as a plain name.
                            if (i >= mText.Length || mText[i] != '.')
                            {
                                // error
                                i = beg;
                                level = 0;
                                break;
                            }
                        } // each level

                        if (level != 0)
                        {
                            if (j == 0)
                            {
                                childLevel = level;
                                break;
                            }
                            else
                            {
                                parentLevel = level;
                                break;
                            }
                        }
                        else
                        {
                            i = afterAggPos;
                        }
                    } // for

                    string name = NameHelper.ParseBracketedName(mText, ref i);
                    //does the function have an end roundbracket
                    int exprEnd = i;
                    // An aggregate term must close with ')', and exprEnd then includes it; without
                    // it the candidate is dropped and scanning goes on after the name.
                    if (aggr != DataTypeCode.None)
                    {
                        i = NameHelper.SkipWhitespace(mText, i);
                        if (mText[i] != ')')
                        {
                            // not a valid aggr function
                            continue;
                        }
                        exprEnd = i + 1;
                    }

                    if (name.Length == 0)
                    {
                        // not a valid name
                        continue;
                    }

                    // Expression keywords such as AND or IIF become terms only when reached
                    // through a CHILD or PARENT prefix.
                    if (IsKeyword(name) 
                        && childLevel == 0 && parentLevel == 0)
                    {
                        // not a name
                        continue;
                    }

                    // For "Sum(Child.Qty) * 2", GetAggregate leaves i at 4 and one CHILD level is
                    // read with an empty relation name; if the name read is Qty, exprEnd is 14 and
                    // the term text is "Sum(Child.Qty)".
                    string text = mText.Substring(exprStart, exprEnd - exprStart);
                    ExpressionTerm rptAggr =
                        new AggregateTerm(
                    this,
                    text, name,
                    null,
                    childLevel,
                    parentLevel,
                    parentColNames,
                    aggr);
                    TermCollection.AddItem(rptAggr);

                    // Only related or aggregate terms are rewritten to "[column]". For example,
                    // "Sum(Child.Qty)" becomes "[" + Name + "]", and scanning resumes after
                    // it.
                    if (childLevel != 0 || parentLevel != 0 || aggr != DataTypeCode.None)
                    {
                        // Rewriting changes the text length, so expr is rebuilt to match and i is
                        // set to the end of the inserted reference; the loop's ++i then steps over
                        // the character after it.
                        string colName = "[" + rptAggr.Name + "]";
                        mText =
                            mText.Substring(0, exprStart) + colName +
                            mText.Substring(exprEnd, mText.Length - exprEnd);
                        expr =
                    mText.ToUpper(CultureInfo.InvariantCulture);
                        i = exprStart + colName.Length;
                    }
                }
            }
} // end for
}
// returns parsed aggr function, moves i by relative amount
DataTypeCode GetAggregate(ref int i)
{
    DataTypeCode aggr = DataTypeCode.None;
    int aggrLength = 0;
    // Names are tried in code order from 1 to Original, and the first case-insensitive prefix
    // match wins; empty names never match.
    for (int f = 1; f <= (int)DataTypeCode.Original; ++f)
    {
        string aggrName = DataExpression.AggregateName((DataTypeCode)f).ToUpper(CultureInfo.InvariantCulture);
        if (i + aggrName.Length <= mText.Length)
        {
            string fc = mText.Substring(i, aggrName.Length).
                ToUpper(CultureInfo.InvariantCulture);
            if (fc == aggrName &&
                aggrName.Length != 0)
            {
                aggr = (DataTypeCode)f;
                aggrLength = aggrName.Length;
                break;
            }
        }
    }
    if (aggr == DataTypeCode.None) return DataTypeCode.None;

    // attempt to move past the aggr name
    int j = i + aggrLength;
    // A name at the very end of the text cannot be followed by '(', so it is not an aggregate.
    if (j >= mText.Length) return DataTypeCode.None;

    // skip any spaces
    j = NameHelper.SkipWhitespace(mText, j);

    // Only a '(' after optional whitespace makes a call: for "Sum( Qty)" i moves from 0 to 5, at
    // Q, while "Summary" returns None and leaves i unchanged.
    if (mText[j] == '(')
    {
        ++j;
        i = NameHelper.SkipWhitespace(mText, j);
        return aggr;
    }

    // not a valid aggr function
    return DataTypeCode.None;
}
    /// <summary>
    /// Case-insensitive match against mKeyWordList.
    /// </summary>
    bool IsKeyword(string word)
        {
            string upper = word.ToUpper(CultureInfo.InvariantCulture);
            for (int i = 0; i < mKeyWordList.Length; ++i)
            {
                if (upper == mKeyWordList[i])
                {
                    return true;
                }
            }
            return false;
        }
internal override string Text{get{return mText;}}

/// <summary>
/// Words of the expression language that look like names but must not become terms.
/// </summary>
static string[] mKeyWordList = {"IN","LIKE","AND","OR","NOT","CONVERT","LEN","ISNULL","IIF","SUBSTRING","IS","NULL","TRUE","FALSE"};
}
}
