/*
 * Fills four caller-supplied Hashtable objects with Japanese text when the culture name starts
 * with "ja", and leaves them untouched for any other culture. The descriptions table receives
 * member texts keyed as "Type.Member", categories receives captions keyed by a short English word,
 * and messages receives translations keyed by the exact English sentence. The forms table receives
 * one new nested Hashtable per window or control, keyed by that form's class name and holding only
 * that form's captions. Every insertion goes through Hashtable.Add, so none of these keys may
 * already be present, and a second call on the same tables throws on its first insertion.
 */
using System;
using System.Collections;
using System.Resources;
using System.Reflection;

namespace C1.Util.Localization
{
    /// <summary>
    /// Dynamically registers resource strings in the language resource container.
    /// </summary>
    internal class LocalizationStrings
    {
        /// <summary>
        /// The tables are filled in a fixed order: descriptions, then categories, then messages,
        /// then the per-form tables. Because each step is a plain Hashtable.Add, a failure partway
        /// leaves the earlier tables filled. For example, with cultureName "ja-JP" and a null
        /// categories argument, every description is added and then a NullReferenceException is
        /// thrown at the first categories insertion. A null cultureName throws before any table is
        /// touched. The method keeps no state of its own, so the caller owns the four tables and
        /// decides whether to clear them before calling again.
        /// </summary>
        internal static void FillJapaneseStrings(Hashtable descriptions, Hashtable categories, Hashtable messages, Hashtable forms, String cultureName)
        {
            // String.StartsWith(string) compares with the current culture and is case-sensitive.
            // So "ja" and "ja-JP" enter the branch, while "en-US", "JA-JP" and the empty string do
            // not. When the test fails, the method returns with all four tables unchanged. A later
            // indexer read on them then returns null for every key below, because Hashtable yields
            // null for a key it does not hold.
            if (cultureName.StartsWith("ja"))
            {
                // Description keys are the type name, a dot and the member name, and a lookup must
                // build that exact string. "C1DataSet.CurrentRowChanged" further down is a
                // separate key with its own wording even though the member name matches. Hashtable
                // compares string keys with ordinal, case-sensitive equality, so
                // "basedatasourcecomponent.currentrowchanged" would not find this entry.
                descriptions.Add(
                    "BaseDataSourceComponent.CurrentRowChanged"
                    , "カレント行またはカレント行内のフィールドが変更された時に発生します。"
                    );
                // BaseLogic entries start here and cover paired Before and After event names.
                // C1DataTableSource repeats most of the same member names later under its own
                // prefix, with separately worded Japanese values. Editing one of these texts
                // therefore never changes the matching C1DataTableSource text, and both keys must
                // stay present for both lookups to succeed.
                descriptions.Add(
                    "BaseLogic.AfterAddNew"
                    , "新規行（空行）が追加された後に発生します"
                    );
                // AfterBeginEdit here and BeforeBeginEdit further down are unrelated keys as far
                // as the table is concerned. A Hashtable has no prefix or pattern lookup, so
                // nothing ties the Before and After texts of one event together. A caller must ask
                // for each by its full key.
                descriptions.Add(
                    "BaseLogic.AfterBeginEdit"
                    , "行が編集モードになった後、編集を開始したときに発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.AfterCancelEdit"
                    , "行に対して行った変更を元に戻した後、編集をキャンセルするときに発生します。"
                    );
                // AfterChanges is the event that the later C1DataSet.ChangeInProgress text speaks
                // of postponing. The two sentences are stored independently under different keys,
                // so rewording one leaves the other as it was.
                descriptions.Add(
                    "BaseLogic.AfterChanges"
                    , "フィールドの変更によってすべての変更がなされ、ビジネスロジックコードによって処理されたときに発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.AfterDelete"
                    , "行が削除された後に発生します。"
                    );
                // The identifier AllowDbNull stays in Latin letters inside the Japanese sentence,
                // together with the "=false" setting and ASCII parentheses. The same pattern of
                // quoting property and enum names unchanged recurs in many values below, such as
                // DataMode = SqlBased and DataAccessMode = VirtualAutomatic.
                descriptions.Add(
                    "BaseLogic.AfterEndAddNew"
                    , "新規追加行が行セット中の標準行になったとき、すなわち主キーと他の必要フィールド (AllowDbNull=false) が指定されたときに発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.AfterEndEdit"
                    , "行の編集を終了したとき、行が編集モードでなくなった後に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.AfterFieldChange"
                    , "フィールドの値を設定した後に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.AfterFirstChange"
                    , "行が最後に編集モードになって、最初の変更が行われた後に発生します。"
                    );
                // AfterUpdateRow and BeforeUpdateRow speak of committing one row, while the
                // C1DataSetLogic AfterUpdate and BeforeUpdate keys speak of the whole data set.
                // The keys differ in both prefix and member name, so neither lookup can return the
                // other's text.
                descriptions.Add(
                    "BaseLogic.AfterUpdateRow"
                    , "行への修正がデータベースに対してコミットされた後に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeAddNew"
                    , "新規行（空行）が追加される前に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeBeginEdit"
                    , "編集を開始するとき、行が編集モードに入る前に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeCancelEdit"
                    , "編集をキャンセルするとき、行に対して行った変更を元にもどす前に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeDelete"
                    , "行が削除される前に発生します。"
                    );
                // BeforeEndAddNew is the counterpart of AfterEndAddNew above and repeats the
                // parenthesised AllowDbNull condition. C1DataTableSource.BeforeEndAddNew later
                // carries a similar but separately worded sentence; the table holds both because
                // their keys differ in prefix.
                descriptions.Add(
                    "BaseLogic.BeforeEndAddNew"
                    , "新規追加行が行セット中の標準行になる前、すなわち主キーと他の必要フィールド (AllowDbNull=false) が指定されるときに発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeEndEdit"
                    , "行の編集を終了するとき、行が編集モードでなくなる前に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeFieldChange"
                    , "フィールドの値が設定される前に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeFirstChange"
                    , "行が最後に編集モードに入った後、行に最初の変更が加えられる（フィールドの値が変更される）前に発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.BeforeUpdateRow"
                    , "行への修正がデータベースに対してコミットされる前に発生します。"
                    );
                // The ChangesAccepted and ChangesRejected texts name the AcceptChanges and
                // RejectChanges methods in Latin script. Those method names are also keys of their
                // own under C1DataRow, C1DataSet and C1DataTable, each with its own sentence.
                descriptions.Add(
                    "BaseLogic.ChangesAccepted"
                    , "AcceptChangesメソッドがテーブルまたは全データセットに対して実行されたときに発生します。"
                    );
                descriptions.Add(
                    "BaseLogic.ChangesRejected"
                    , "RejectChangesメソッドがテーブルまたは全データセットに対して実行されたときに発生します。"
                    );
                // BaseLogic.Schema shares the member name Schema with C1DataSet, C1SchemaDef,
                // C1SchemaRef, Connection, Diagram, Relation and Table entries further down. Only
                // the type prefix keeps these keys unique, and that uniqueness is what stops
                // Hashtable.Add from throwing ArgumentException partway through the fill.
                descriptions.Add(
                    "BaseLogic.Schema"
                    , "オーナースキーマを保持するC1SchemaDef コンポーネントを返すかまたは設定します。"
                    );
                descriptions.Add(
                    "BaseLogic.SchemaComponent"
                    , "を返すかまたは設定します。 "
                    );
                // BaseTable entries start here. AllowAddNew, AllowDelete, ReadOnly and
                // UserReadOnly each have an Effective counterpart in this group. They are separate
                // keys, and the Effective texts describe values as they stand at run time.
                descriptions.Add(
                    "BaseTable.AllowAddNew"
                    , "テーブルへ新規行追加を許すかどうかを指定する値を設定または取得します。 "
                    );
                descriptions.Add(
                    "BaseTable.AllowDelete"
                    , "テーブルからの行削除を許すかどうか指定する値を設定または取得します。 "
                    );
                descriptions.Add(
                    "BaseTable.ConstraintsFieldLevel"
                    , "フィールドレベルの制約のコレクションを取得します。 "
                    );
                descriptions.Add(
                    "BaseTable.ConstraintsRecordLevel"
                    , "レコードレベルの制約のコレクションを取得します。 ."
                    );
                descriptions.Add(
                    "BaseTable.Description"
                    , "テーブルの説明を取得または設定します。"
                    );
                // EffectiveAllowAddNew, EffectiveAllowDelete and EffectiveReadOnly follow the
                // plain flags they mirror. Their values end in one or more trailing spaces, which
                // are part of the stored string and are returned as-is by any lookup.
                descriptions.Add(
                    "BaseTable.EffectiveAllowAddNew"
                    , "実行時におけるAllowAddNewプロパティの実効値を取得します。 "
                    );
                descriptions.Add(
                    "BaseTable.EffectiveAllowDelete"
                    , "実行時におけるAllowDeleteプロパティの実効値を取得します。 "
                    );
                descriptions.Add(
                    "BaseTable.EffectiveReadOnly"
                    , "実行時におけるReadOnlyプロパティの実効値を取得します。  "
                    );
                // EffectiveUserReadOnly here and Field.EffectiveUserReadOnly further down carry
                // the same Japanese sentence under two keys. A Hashtable accepts any number of
                // equal values; only an equal key makes Add throw.
                descriptions.Add(
                    "BaseTable.EffectiveUserReadOnly"
                    , "実行時の UserReadOnly プロパティの有効値を取得します。"
                    );
                descriptions.Add(
                    "BaseTable.Name"
                    , "テーブル名を取得または設定します。 "
                    );
                descriptions.Add(
                    "BaseTable.PrimaryKey"
                    , "テーブルの主キーフィールド名を取得します。 "
                    );
                descriptions.Add(
                    "BaseTable.ReadOnly"
                    , "テーブルのデータ修正を許すかどうかを指定する値を設定または取得します。 "
                    );
                // RowType is the only BaseTable key about the class used for rows. The messages
                // table later holds the matching error sentence keyed "Invalid row type. Must be a
                // descendant of the C1DataRow class.", stored independently of this description.
                descriptions.Add(
                    "BaseTable.RowType"
                    , "このテーブルまたはビューの行を表すクラスを取得または設定します。"
                    );
                descriptions.Add(
                    "BaseTable.UserReadOnly"
                    , "連結コントロール内のテーブルデータの修正を許可するかどうかを示す値を、取得または設定します。"
                    );
                // C1CustomConnection adds a single key. The CustomProviderInfo object that its
                // text names has its own group of keys further down, starting with AssemblyName,
                // and those keys do not carry the C1CustomConnection prefix.
                descriptions.Add(
                    "C1CustomConnection.CustomProviderInfo"
                    , "一般的な.NETデータプロバイダにアクセスするために必要な情報を含むCustomProviderInfoオブジェクトを取得します。 "
                    );
                // C1DataRow entries start here and list methods and properties together. Nothing
                // in a key tells a method such as BeginEdit from a property such as HasErrors, so
                // the caller must already know which member it is describing when it builds the
                // key.
                descriptions.Add(
                    "C1DataRow.AcceptChanges"
                    , "データが設定されたか、または前回AcceptChangesCommitsメソッドまたはRejectChangesallメソッドが呼び出されから、行に加えられた変更をコミットします。 "
                    );
                descriptions.Add(
                    "C1DataRow.BeginEdit"
                    , "行の編集操作を開始します。"
                    );
                descriptions.Add(
                    "C1DataRow.CancelEdit"
                    , "現在の行の編集操作をキャンセルします。"
                    );
                descriptions.Add(
                    "C1DataRow.ClearErrors"
                    , "行に対するエラーをクリアし、RowErrorプロパティを記述し、SetFieldErrorメソッドでエラーを設定します。"
                    );
                // C1DataRow.DataItem here and DataItem.DataRow further down describe the two
                // directions of one link between a row and its data-binding object. Each direction
                // is its own key, and both must be present for both lookups to succeed.
                descriptions.Add(
                    "C1DataRow.DataItem"
                    , "データ結合のインターフェースIList中でこの行を表すオブジェクトを取得します。 "
                    );
                descriptions.Add(
                    "C1DataRow.DataTable"
                    , "行が所属しているC1DataTableオブジェクトを取得します。 "
                    );
                descriptions.Add(
                    "C1DataRow.Delete"
                    , "行を削除します。"
                    );
                descriptions.Add(
                    "C1DataRow.EndEdit"
                    , "行の編集を終了します。"
                    );
                descriptions.Add(
                    "C1DataRow.ExtendedData"
                    , "行に関するカスタムユーザー情報のコレクションを取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.GetChildRows"
                    , "特定のリレーションを用いて、C1DataRowクラスの子の行を取得します。 "
                    );
                descriptions.Add(
                    "C1DataRow.GetFieldError"
                    , "フィールドに対するエラーの記述を取得します。 "
                    );
                descriptions.Add(
                    "C1DataRow.GetFieldsInError"
                    , "行中のエラーを保持するフィールド配列を取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.GetParentRow"
                    , "特定のリレーションを用いて、C1DataRowクラスの親を取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.HasErrors"
                    , "行のフィールド値中にエラーがあるかどうかを示す値を取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.HasVersion"
                    , "指定の行バージョンが存在するかどうかを示す値を取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.IsNull"
                    , "この行内の指定フィールドに、null値が含まれるかどうかを示す値を取得します。"
                    );
                // Item is the name C# gives a default indexer in metadata. So this key, and
                // C1DataView.Item later, are how indexers are described in this table.
                descriptions.Add(
                    "C1DataRow.Item"
                    , "フィールドのひとつの行に保存されたデータを取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataRow.ItemArray"
                    , "行に対するすべてのフィールド値を、配列を通じて設定または取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.Modified"
                    , "編集モードの行に対し、少なくとも１つ以上の行の値が変更されたかどうかを示す値を取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.Ordinal"
                    , "C1DataRowCollection中の行の位置を取得します。"
                    );
                descriptions.Add(
                    "C1DataRow.Refresh"
                    , "行のフィールドの値リフレッシュします。"
                    );
                descriptions.Add(
                    "C1DataRow.RejectChanges"
                    , "データが設定されたか、または前回AcceptChangesメソッドまたはRejectChangesメソッドが呼び出されてから行に加えられた変更をロールバックします。　"
                    );
                descriptions.Add(
                    "C1DataRow.RowError"
                    , "行に対するカスタムエラーの記述を取得または設定します。 ."
                    );
                descriptions.Add(
                    "C1DataRow.RowState"
                    , "行の現在の状態を取得します。 "
                    );
                // SetFieldError, GetFieldError, GetFieldsInError, ClearErrors, HasErrors and
                // RowError form the row-error group of C1DataRow. They are inserted in
                // alphabetical order here, but Hashtable does not preserve insertion order, so
                // enumerating the table yields them in hash order instead.
                descriptions.Add(
                    "C1DataRow.SetFieldError"
                    , "行中のフィールドに対するエラー記述を設定します。"
                    );
                descriptions.Add(
                    "C1DataRow.SetNull"
                    , "指定したフィールドの値をnullに設定します。"
                    );
                descriptions.Add(
                    "C1DataRow.SetRowStateModified"
                    , "フィールド値を変更せずに、RowState を Unmodified から ModifiedAllows へ変更します。"
                    );
                // C1DataSet has the largest group of description keys, running through WriteXml.
                // Several of its members share names with C1DataTable and C1DataRow, such as
                // AcceptChanges, RejectChanges, HasErrors and CaseSensitive. Each is stored under
                // its own prefix and worded for the data set as a whole.
                descriptions.Add(
                    "C1DataSet.AcceptChanges"
                    , "データが設定されたか、または前回AcceptChangesメソッドまたはRejectChangesメソッドが呼び出されてから行に加えられた変更をコメットします。"
                    );
                descriptions.Add(
                    "C1DataSet.AfterFill"
                    , "データセットにデータが供給された後に発生します。"
                    );
                // The Assign text states that the argument data set is no longer valid afterwards.
                // The messages table holds the separate sentence "Can't assign a data set to
                // itself." for the self-assignment case; the two strings are unrelated keys.
                descriptions.Add(
                    "C1DataSet.Assign"
                    , "引数のデータセットからこのデータセットへデータをアサインします。このメソッドの実行後は、引数のデータセットの有効性は失われます。"
                    );
                descriptions.Add(
                    "C1DataSet.BeforeFill"
                    , "データセットにデータが供給される前に発生します。"
                    );
                descriptions.Add(
                    "C1DataSet.CaseSensitive"
                    , "データセット内の比較文字列が大文字/小文字を区別するかどうかを決定します。"
                    );
                descriptions.Add(
                    "C1DataSet.ChangeInProgress"
                    , "AfterChangesイベントを延期するかどうかを指定する値を取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataSet.Clear"
                    , "データセットのテーブルからすべての行を削除します。."
                    );
                descriptions.Add(
                    "C1DataSet.Credentials"
                    , "サーバーにアクセスするためのユーザー名、パスワード、ドメイン名を取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataSet.CurrentRowChanged"
                    , "ひとつのデータメンバー内で、カレント行またはカレント行内のフィールド値が変更された時に発生します。"
                    );
                descriptions.Add(
                    "C1DataSet.DataLibrary"
                    , "スキーマを含むデータライブラリ名を取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.DataLibraryUrl"
                    , "３層クライアントアプリケーションにおいて、サーバー上に位置するデータライブラリのURLを取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.DataSetDef"
                    , "スキーマ内のデータセット名を取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.DynamicConnections"
                    , "実行時にスキーマ コネクションの代わりとなるConnectionオブジェクトを取得します。 "
                    );
                descriptions.Add(
                    "C1DataSet.EnforceConstraints"
                    , "データセットの修正中に、リレーションの制約が満たされるべきかどうかを指定する値を、取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.Error"
                    , "エラーが起きたときに発生します。"
                    );
                descriptions.Add(
                    "C1DataSet.ExecutionMode"
                    , "ビジネスロジックイベントを処理するアクションを、延期または実行するかどうかを指定する値を取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataSet.ExtendedProperties"
                    , "データセットに関連するカスタムユーザー情報のコレクションを取得します。"
                    );
                descriptions.Add(
                    "C1DataSet.Fill"
                    , "データセットに、データベースから取得したデータを設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.Filled"
                    , "データセットにデータが設定されたかどうかを示す値を取得します。"
                    );
                descriptions.Add(
                    "C1DataSet.FillOnRequest"
                    , "データバウンド コントロールがデータを取得するよう要求したときに、データセットが自動的にデータを設定するかどうかを示す値を取得または設定します。 "
                    );
                // GetChanges carries a two-sentence value, the second about composite tables and
                // table views being empty. The messages key "Only Update() without parameters can
                // be called for a data set obtained from GetChanges()." states the rule that
                // applies to the returned copy.
                descriptions.Add(
                    "C1DataSet.GetChanges"
                    , "前回の設定または AcceptChanges の呼び出し以降に、単純テーブルになされたすべての変更を含むデータセットのコピーを取得します。得られるデータセット内では複合テーブルとテーブルビューは空です。"
                    );
                descriptions.Add(
                    "C1DataSet.GetExportDataSet"
                    , "データセットのテーブルビューから成るADO.NETのデータセットを作成し、データを設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.HasChanges"
                    , "行の新規、削除、修正、またはオプションとしてDataRowStateEnum列挙型によるフィルタリングによって、データセットが変更されたかどうかを示す値を取得します。"
                    );
                descriptions.Add(
                    "C1DataSet.HasErrors"
                    , "データセットのテーブル内のいずれかの行に、エラーが存在するかどうかを示す値を取得します。 "
                    );
                descriptions.Add(
                    "C1DataSet.Locale"
                    , "データセット内での文字列比較に用いられる、位置情報を決定します。"
                    );
                // The Merge text limits the parameter data set to simple-table data. The messages
                // entry keyed "Parameter data set in Merge can contain only simple table rows.
                // Table views and composite tables must be empty." is the corresponding error
                // sentence.
                descriptions.Add(
                    "C1DataSet.Merge"
                    , "単純テーブルのデータのみを含むパラメータ データセットを、この（呼び出し側）のデータセットにマージします。"
                    );
                descriptions.Add(
                    "C1DataSet.NotificationModeFlags"
                    , "変更通知をデータバウンドコントロールに送信する方法に影響するフラグ"
                    );
                // PopExecutionMode and PushExecutionMode describe a pair of calls around other
                // actions. This table only stores their texts under two keys; nothing here pairs
                // or orders the calls.
                descriptions.Add(
                    "C1DataSet.PopExecutionMode"
                    , "他のアクションの処理中に引き起こされるアクションに影響する実行モードを再保存します。"
                    );
                descriptions.Add(
                    "C1DataSet.PositionChanged"
                    , "データセットのデータメンバーのひとつが、現在の行の位置を変更したときにに発生します。"
                    );
                descriptions.Add(
                    "C1DataSet.PushExecutionMode"
                    , "他のアクションの処理中に引き起こされるアクションに影響する実行モードを設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.ReadXml"
                    , "XMLデータをデータセットに読み込みます。"
                    );
                descriptions.Add(
                    "C1DataSet.RejectChanges"
                    , "データが設定されたか、または最後にAcceptChangesメソッドまたはRejectChangesメソッドが呼び出されてからデータセットになされたすべての変更をロールバックします。"
                    );
                descriptions.Add(
                    "C1DataSet.Schema"
                    , "データセットの基礎となるスキーマを表すSchemaオブジェクトを返します。"
                    );
                descriptions.Add(
                    "C1DataSet.SchemaDef"
                    , "データセットの基礎となるスキーマをホスティングする、C1SchemaDefコンポーネントを返すかまたは設定します。 "
                    );
                // StopAsyncFetch and C1DataTableSource.AsyncFetchComplete both quote
                // "DataAccessMode = VirtualAutomatic" unchanged inside the Japanese text. The enum
                // member name is left in Latin script, like other quoted settings in this table.
                descriptions.Add(
                    "C1DataSet.StopAsyncFetch"
                    , "DataAccessMode = VirtualAutomatic の場合、バックグランドで取得が実行中であれば中止します。"
                    );
                descriptions.Add(
                    "C1DataSet.SuppressNotifications"
                    , "データバウンド コントロールに、データセット内の変更を通知すべきかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataSet.Tables"
                    , "データセット内のテーブルのコレクションを返します。"
                    );
                descriptions.Add(
                    "C1DataSet.TableViews"
                    , "データセット内のテーブルビューのコレクションを返します。"
                    );
                descriptions.Add(
                    "C1DataSet.Update"
                    , "データベースに対し、行の変更を更新（コミット）します。"
                    );
                descriptions.Add(
                    "C1DataSet.UpdateError"
                    , "データベースへ変更をコミット中にエラーが起きたときに発生します。"
                    );
                descriptions.Add(
                    "C1DataSet.WriteXml"
                    , "データセットからXMLデータを書き込みます。"
                    );
                // C1DataSetLogic entries start here and cover fetch, SQL-generation and update
                // events plus relation row lookups. AfterGenerateSql's value begins with a space,
                // which is kept as part of the stored string.
                descriptions.Add(
                    "C1DataSetLogic.AfterFetch"
                    , "データベースからテーブルビューを取り出した後に発生します。"
                    );
                descriptions.Add(
                    "C1DataSetLogic.AfterGenerateSql"
                    , " データベースからテーブルビューを取り出すために、C1DataObjectsがSQL SELECT文を生成した後に発生します。"
                    );
                descriptions.Add(
                    "C1DataSetLogic.AfterUpdate"
                    , "データセットのすべての変更を、データベースへ更新した後に発生します。"
                    );
                descriptions.Add(
                    "C1DataSetLogic.BeforeFetch"
                    , "データベースからテーブルビューを取り出す前に発生します。"
                    );
                descriptions.Add(
                    "C1DataSetLogic.BeforeGenerateSql"
                    , "データベースからテーブルビューを取り出すために、SQL SELECT 文を生成する前に発生します。"
                    );
                descriptions.Add(
                    "C1DataSetLogic.BeforeUpdate"
                    , "データセットのすべての変更を、データベースへ更新する前に発生します。"
                    );
                descriptions.Add(
                    "C1DataSetLogic.DataSetDef"
                    , "このコンポーネントによって表されるデータセット名を返すかまたは設定します。 "
                    );
                descriptions.Add(
                    "C1DataSetLogic.GetChildRows"
                    , "リレーションの子行のリストをコードから示すために使われます。"
                    );
                // This key is stored exactly as spelled here. Hashtable lookup is an exact,
                // case-sensitive match on the whole string, so only this spelling retrieves the
                // text.
                descriptions.Add(
                    "C1DataSetLogic.GetParenRow"
                    , "リレーションの親行のリストをコード上で示すために使われます。"
                    );
                // C1DataTable entries start here. Several share member names with C1DataSet and
                // C1DataRow, and FetchIndex also appears as TableView.FetchIndex with a different
                // sentence; the type prefix is what separates them.
                descriptions.Add(
                    "C1DataTable.AcceptChanges"
                    , "データが設定されたか、またはAcceptChangesメソッド、RejectChangesメソッドが最後に呼び出されてからテーブルになされたすべての変更をコミットします。"
                    );
                descriptions.Add(
                    "C1DataTable.AddNew"
                    , "データテーブルに新規行を追加します。"
                    );
                descriptions.Add(
                    "C1DataTable.CaseSensitive"
                    , "データテーブル内の比較文字列が、大文字小文字の区別をするかどうかを決定します。"
                    );
                descriptions.Add(
                    "C1DataTable.Compute"
                    , "フィルタ条件を満たす行の総計を計算します。"
                    );
                descriptions.Add(
                    "C1DataTable.DataSet"
                    , "このデータテーブルが属するデータセットを取得します。 "
                    );
                descriptions.Add(
                    "C1DataTable.ExtendedProperties"
                    , "データテーブルに関連するカスタムユーザー情報のコレクションを取得します。"
                    );
                // C1DataTable.FetchIndex and TableView.FetchIndex are two keys with two values.
                // The first mentions the table view's row set and the second only the table view,
                // so a caller gets different wording depending on which prefix it uses.
                descriptions.Add(
                    "C1DataTable.FetchIndex"
                    , "テーブルビューの行セットの取出し順を取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataTable.Fields"
                    , "データテーブル内のフィールドのコレクションを返します。"
                    );
                descriptions.Add(
                    "C1DataTable.GetErrors"
                    , "エラーを含むC1DataRowオブジェクト配列を取得します。 "
                    );
                descriptions.Add(
                    "C1DataTable.HasErrors"
                    , "このデータテーブルのいずれかの行に、エラーが存在するかどうかを示す値を取得します。"
                    );
                descriptions.Add(
                    "C1DataTable.Locale"
                    , "データテーブル内の比較文字列で使用される位置情報を決定します。"
                    );
                descriptions.Add(
                    "C1DataTable.Name"
                    , "データテーブル名を取得します。 "
                    );
                descriptions.Add(
                    "C1DataTable.PrimaryKey"
                    , "このデータテーブルの主キーとして機能するフィールドの配列を取得します。 "
                    );
                descriptions.Add(
                    "C1DataTable.Refresh"
                    , "すべてのデータテーブルのフィールド値を最新情報に更新し、データバウンド コントロールに行が変更されたことを通知します。"
                    );
                descriptions.Add(
                    "C1DataTable.RejectChanges"
                    , "データが設定されたか、またはAcceptChangesメソッド、RejectChangesメソッドが最後に呼び出されてからテーブルになされたすべての変更をロールバックします。"
                    );
                descriptions.Add(
                    "C1DataTable.Rows"
                    , "このデータテーブルに属する行のコレクションを取得します。 "
                    );
                descriptions.Add(
                    "C1DataTable.SchemaTable"
                    , "このデータテーブルのスキーマを表すTable または TableViewスキーマオブジェクトを取得します。"
                    );
                // C1DataTableSource entries start here. They repeat the BaseLogic event names
                // under a new prefix and add navigation and binding members such as MoveFirst,
                // Position and Seek.
                descriptions.Add(
                    "C1DataTableSource.AfterAddNew"
                    , "新規（空白）行が追加された後に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterBeginEdit"
                    , "行が編集モードになった後、編集が開始されたときに発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterCancelEdit"
                    , "行に対して行った変更を元に戻した後、行の編集をキャンセルしたときに発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterChanges"
                    , "フィールドの変更によって開始されたすべての変更がなされ、ビジネスロジックコードによって処理されたときに発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterDelete"
                    , "行が削除された後に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterEndAddNew"
                    , "新規追加行が行セット内の正規行になった後、すなわち、主キーおよび他の必要な (AllowDbNull = False) フィールドが指定されたときに発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterEndEdit"
                    , "ユーザーが編集を終了したとき、行が編集モードでなくなった後に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterFieldChange"
                    , "フィールド値が設定された後に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.AfterFirstChange"
                    , "行が最後に編集モードになった後、行に対して最初の変更（フィールド値の変更）が行われた後に発生します。"
                    );
                // AsyncFetchComplete is one of two texts quoting the VirtualAutomatic access mode.
                // The other is C1DataSet.StopAsyncFetch; the two are stored as unrelated keys.
                descriptions.Add(
                    "C1DataTableSource.AsyncFetchComplete"
                    , "DataAccessMode = VirtualAutomaticの条件で、すべての行が取得されたときに発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeAddNew"
                    , "新規（空白）行が追加される前に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeBeginEdit"
                    , "行の編集を開始するとき、行が編集モードに入る前に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeCancelEdit"
                    , "行の編集をキャンセルするとき、行に行った変更を元に戻す前に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeDelete"
                    , "行が削除される前に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeEndAddNew"
                    , "新規追加行が行セット内の正規行になる前、すなわち、主キーおよび他の必要な (AllowDbNull = False) フィールドが指定されるときに発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeEndEdit"
                    , "行の編集を終了するとき、行が編集モードでなくなる前に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeFieldChange"
                    , "フィールド値が設定される前に発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.BeforeFirstChange"
                    , "行が最後に編集モードに入った後、行に対して最初の変更（フィールド値の変更）が行われる前に発生します。"
                    );
                // CurrentRow and DataSet values start and end with a space, and the spaces are
                // stored and returned exactly. Any layout that trims text must do so on the
                // caller's side.
                descriptions.Add(
                    "C1DataTableSource.CurrentRow"
                    , " 現在の行を表すC1DataRowオブジェクトを取得します。 "
                    );
                descriptions.Add(
                    "C1DataTableSource.DataSet"
                    , " このコンポーネントが属するC1DataSetを取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataTableSource.DataTable"
                    , "データ行を含むデータテーブルオブジェクトを取得します。"
                    );
                // The four Move entries are separate keys with no shared structure. Each
                // navigation command must be requested by its full "C1DataTableSource.MoveX"
                // string.
                descriptions.Add(
                    "C1DataTableSource.MoveFirst"
                    , "最初の行に移動します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.MoveLast"
                    , "最後の行に移動します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.MoveNext"
                    , "次の行に移動します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.MovePrevious"
                    , "前の行に移動します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.Position"
                    , "このコンポーネントに結合しているコントロールに対する、カレント行の位置を取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.PositionChanged"
                    , "このコンポーネントに連結しているコントロールが現在の行の位置を変更したときに発生します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.Seek"
                    , "主キー値で行を検索します。"
                    );
                descriptions.Add(
                    "C1DataTableSource.TableView"
                    , "このコンポーネントによって表されるテーブルビュー名を取得または設定します。 "
                    );
                // UpdateLeavingRow is the last C1DataTableSource key. After it the C1DataView
                // group begins; within this method the grouping by type affects only the reader,
                // since the table keeps no order.
                descriptions.Add(
                    "C1DataTableSource.UpdateLeavingRow"
                    , "エンドユーザーが行を離れたときに、修正された行を直ちにデータベースに更新するかどうかを指定する値を取得または設定します。"
                    );
                // C1DataView reuses member names found under C1DataTable and BaseTable, such as
                // AddNew, AllowAddNew, AllowDelete, ReadOnly, Refresh and Delete. The type prefix
                // keeps each key distinct so that every Add succeeds.
                descriptions.Add(
                    "C1DataView.AddNew"
                    , "新規行をデータビューに追加します。"
                    );
                descriptions.Add(
                    "C1DataView.AllowAddNew"
                    , "このデータビューへの新規行の追加を、許可するかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataView.AllowDelete"
                    , "このデータビューから行を削除することを、許可するかどうかを示す値を取得または設定します。"
                    );
                // The AutoRefresh value lists five property names, TableViewName, TableName,
                // RowFilter, RowStateFilter and Sort, separated by commas and kept in Latin
                // script. The value ends in " .", which is part of the stored text.
                descriptions.Add(
                    "C1DataView.AutoRefresh"
                    , "TableViewName, TableName, RowFilter, RowStateFilter, Sortの各プロパティのひとつが変更されたとき、データビューの表示を自動的に更新するかどうかを示す値を取得または設定します。 ."
                    );
                descriptions.Add(
                    "C1DataView.Count"
                    , "データビュー内の行の総数を取得します。"
                    );
                descriptions.Add(
                    "C1DataView.CreateChildView"
                    , "ひとつの親の行に属する子の行を含む、C1DataViewオブジェクトを生成し、返します。"
                    );
                descriptions.Add(
                    "C1DataView.DataSet"
                    , "データビューが属するデータセット オブジェクトを取得します。"
                    );
                descriptions.Add(
                    "C1DataView.DataTable"
                    , "データビューのソースとなるデータテーブル オブジェクトを取得します。 "
                    );
                descriptions.Add(
                    "C1DataView.DefaultDataView"
                    , "このデータビューに接続した場合、IsDefault = True の状態のC1DataView コンポーネントを返します。"
                    );
                descriptions.Add(
                    "C1DataView.Delete"
                    , "ソースとなるデータビューまたはデータテーブルから、行を削除します。"
                    );
                descriptions.Add(
                    "C1DataView.Find"
                    , "定したソートのキー値を元に、データビュー内の行を検索します。"
                    );
                descriptions.Add(
                    "C1DataView.GetRows"
                    , "通常、コードを用いてデータビュー内の行リストを指定します。"
                    );
                // IsDefault describes applying RowFilter and Sort to all bindings of a table view.
                // The messages key "C1DataView.IsDefault=True requires non-empty
                // C1DataView.TableViewName." carries the condition this setting depends on.
                descriptions.Add(
                    "C1DataView.IsDefault"
                    , "このコンポーネントのRowFilterおよび Sortプロパティの設定が、データセット内のテーブルビューへのすべての連結に適用されるかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataView.Item"
                    , "データビュー内で、指定したインデックスを持つ行を取得します。"
                    );
                descriptions.Add(
                    "C1DataView.ReadOnly"
                    , "このデータビューの行への変更が、許可されるかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataView.Refresh"
                    , "ビューのデータの表示を更新します。"
                    );
                descriptions.Add(
                    "C1DataView.RowFilter"
                    , "データビュー内の行のフィルタリングに用いる式を取得または設定します。 "
                    );
                descriptions.Add(
                    "C1DataView.RowStateFilter"
                    , "データビュー内で用いられる行の状態フィルタを取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataView.Sort"
                    , "データビューに対し、ソート用フィールドおよびソート順を取得または設定します。 "
                    );
                // C1DataView.Table and C1DataView.TableView each begin with a condition: TableName
                // or TableViewName has been set. TableName and TableViewName themselves are
                // separate keys just below and above.
                descriptions.Add(
                    "C1DataView.Table"
                    , "TableNameプロパティが設定された場合、データビュー内で使用されるスキーマのTableオブジェクトを取得します。"
                    );
                descriptions.Add(
                    "C1DataView.TableName"
                    , "このデータビューに対する、ソースとなるテーブル名を取得または設定します。"
                    );
                descriptions.Add(
                    "C1DataView.TableView"
                    , "TableViewNameプロパティが設定された場合、データビュー内で使用されるスキーマのTableViewオブジェクトを取得します。"
                    );
                descriptions.Add(
                    "C1DataView.TableViewName"
                    , "このデータビューに対する、ソースのテーブルビュー名を取得または設定します。 "
                    );
                // C1SchemaDef entries start here. The CreateSchema text describes an event even
                // though the key looks like a method name; the key format does not encode the
                // member kind.
                descriptions.Add(
                    "C1SchemaDef.Add"
                    , "C1SchemaDefコンポーネントに関連するC1SchemaRefコンポーネントのリストに要素を追加します。"
                    );
                descriptions.Add(
                    "C1SchemaDef.CreateSchema"
                    , "Schemaオブジェクトが最初に生成された後に発生します。"
                    );
                // The DataObjectsAssemblyFlags value quotes the file pattern "*.DataObjects.dll"
                // literally. The asterisk is plain text in the stored string.
                descriptions.Add(
                    "C1SchemaDef.DataObjectsAssemblyFlags"
                    , "データオブジェクト アセンブリ (*.DataObjects.dll)内で生成されるクラスに影響するフラグ。"
                    );
                descriptions.Add(
                    "C1SchemaDef.RunsAt"
                    , "データライブラリのインスタンスが実行される場所を示す値を返します。"
                    );
                descriptions.Add(
                    "C1SchemaDef.Schema"
                    , "Schemaオブジェクトを返すかまたは設定します。"
                    );
                descriptions.Add(
                    "C1SchemaDef.SessionCacheProperties"
                    , "デフォルトのセッション キャッシュ設定を含む、SessionCachePropertiesオブジェクトを取得します。 "
                    );
                // C1SchemaRef has two keys, Schema and SchemaDef. Both texts refer to the
                // C1SchemaDef component this reference points at, and both are distinct from the
                // C1SchemaDef.Schema key above.
                descriptions.Add(
                    "C1SchemaRef.Schema"
                    , "このコンポーネントによって参照される、C1SchemaDefコンポーネントのSchemaオブジェクトを返します。"
                    );
                descriptions.Add(
                    "C1SchemaRef.SchemaDef"
                    , "このコンポーネントによって参照される、C1SchemaDefコンポーネント名を返すかまたは設定します。 "
                    );
                // The C1TableLogic.DataAdapter text ties the property to DataMode = SqlBased. The
                // messages table holds two matching rule sentences: one requiring DbTable.DataMode
                // = SqlBased, and one requiring the adapter to inherit from
                // System.Data.Common.DbDataAdapter.
                descriptions.Add(
                    "C1TableLogic.DataAdapter"
                    , "DataMode = SqlBasedの場合に、テーブルに設定され、更新されるIDBDataAdapterコンポーネントを返すかまたは設定します。"
                    );
                descriptions.Add(
                    "C1TableLogic.Table"
                    , "このコンポーネントによって表されるテーブル名を返すかまたは設定します。 "
                    );
                // CacheProperties entries start here. CacheStorage and ChangesCacheStorage, and
                // their Path counterparts, form two parallel pairs: one for cached data and one
                // for cached changes.
                descriptions.Add(
                    "CacheProperties.CacheMode"
                    , "何の条件下でキャッシングが使用可能になるかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "CacheProperties.CacheStorage"
                    , "データをキャッシュするためのストレージ用媒体を取得または設定します。"
                    );
                // CacheStoragePath applies only when CacheStorage = File, as the value states. The
                // matching ChangesCacheStoragePath text names the setting ChangesCacheMode = File;
                // both settings are quoted as written.
                descriptions.Add(
                    "CacheProperties.CacheStoragePath"
                    , "CacheStorage = Fileの場合に、キャッシュデータファイルを保存するためのパスを取得または設定します。 "
                    );
                descriptions.Add(
                    "CacheProperties.ChangesCacheStorage"
                    , "ユーザーが行ったキャッシュの変更に対して用いられるストレージ用媒体を取得または設定します。 "
                    );
                descriptions.Add(
                    "CacheProperties.ChangesCacheStoragePath"
                    , " ChangesCacheMode = Fileの場合に、キャッシュの変更を保存するためのパスを取得または設定します。"
                    );
                descriptions.Add(
                    "CacheProperties.MaxCount"
                    , "このDataSetDefプロパティに対するキャッシュ内に保存可能なデータセット数の最大値を取得または設定します。 "
                    );
                // PoolSize and PoolTimeout describe the server object pool. The messages entry
                // that starts "Server operation timed out. Not less than PoolSize objects" is the
                // error text for the case where both limits are reached.
                descriptions.Add(
                    "CacheProperties.PoolSize"
                    , "サーバー上の異なるスレッドがデータを取り出すために、同時に使用できるデータセット オブジェクトの最大値を取得または設定します。 "
                    );
                descriptions.Add(
                    "CacheProperties.PoolTimeout"
                    , "すべての既存のデータセットオブジェクトが、サーバー上の他のスレッドを処理するのを待ち、PoolSizeプロパティがすでに限界に達しているため新規オブジェクトを作れない時間を取得または設定します。"
                    );
                // OuterJoinInManyToOne applies when Cardinality=ManyToOne, and the setting is
                // quoted without spaces around the equals sign. CompositeDefRelation has only this
                // key here.
                descriptions.Add(
                    "CompositeDefRelation.OuterJoinInManyToOne"
                    , "Cardinality=ManyToOneの場合に、一般的なSQL文で、外部結合を用いるかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "CompositeDefView.Alias"
                    , "複合テーブルに行を取り出すために生成されるSQL文内で、このテーブルビューに対して用いられるエイリアスを取得または設定します。"
                    );
                // CompositeRelation, CompositeTable, CompositeTableDef and CompositeTableField
                // follow. Their texts cross-reference each other's properties, such as
                // ChildTableView, SimpleRelation and CompositeTableDef, by name only; the table
                // stores no link between entries.
                descriptions.Add(
                    "CompositeRelation.ChildTableView"
                    , "SimpleRelationプロパティの子テーブルとして用いられるChildプロパティの、複合テーブル内のテーブルビューを取得または設定します。 "
                    );
                descriptions.Add(
                    "CompositeRelation.ParentTableView"
                    , "SimpleRelationプロパティの親テーブルとして用いられるParentプロパティの、複合テーブル内のテーブルビューを取得または設定します。 "
                    );
                descriptions.Add(
                    "CompositeRelation.SimpleRelation"
                    , "複合リレーションのベースとなる、SimpleRelationプロパティを取得または設定します。"
                    );
                descriptions.Add(
                    "CompositeTable.AllowMultipleConnections"
                    , "異なる結合を用いるために、構成テーブルが許可されるかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "CompositeTable.CompositeTableDef"
                    , "複合テーブルの定義ダイアグラムを取得します。 "
                    );
                descriptions.Add(
                    "CompositeTableDef.CompositeTable"
                    , "ダイアグラムが属する複合テーブルを取得します。 "
                    );
                descriptions.Add(
                    "CompositeTableField.TableViewField"
                    , "このフィールドの基礎となる、コネクションテーブルビューのフィールドを取得または設定します。"
                    );
                // Connection entries start here. BeginTransaction, CommitTransaction and
                // RollbackTransaction are three keys describing one transaction cycle, and each is
                // looked up on its own.
                descriptions.Add(
                    "Connection.BeginTransaction"
                    , "コネクションオブジェクト上でのトランザクションを開始します。"
                    );
                descriptions.Add(
                    "Connection.Close"
                    , "データベース接続を閉じます。"
                    );
                descriptions.Add(
                    "Connection.CommandTimeout"
                    , "コマンド実行の試みを終了し、エラーを生成するまでの待ち時間を取得または設定します。 "
                    );
                descriptions.Add(
                    "Connection.CommitTransaction"
                    , "現在のトランザクションをコミットします。"
                    );
                descriptions.Add(
                    "Connection.ConnectionString"
                    , "データソース接続に使用する情報です。"
                    );
                // DbConnection and DbTransaction describe the wrapped ADO.NET objects. The
                // messages table carries the ordering rule for them: "Set Connection.DbConnection
                // before setting Connection.DbTransaction." There are also three related sentences
                // about objects created automatically in Open.
                descriptions.Add(
                    "Connection.DbConnection"
                    , "接続のオープンを表す .NETのIDbConnectionオブジェクトを取得します。"
                    );
                descriptions.Add(
                    "Connection.DbTransaction"
                    , "現在のトランザクションを表す.NETのIDbTransactionオブジェクトを取得します。"
                    );
                descriptions.Add(
                    "Connection.Description"
                    , "接続の説明を取得または設定します。"
                    );
                descriptions.Add(
                    "Connection.Name"
                    , "コネクションオブジェクトの名前を取得または設定します。."
                    );
                descriptions.Add(
                    "Connection.Open"
                    , "データベース接続を開きます。"
                    );
                descriptions.Add(
                    "Connection.RollbackTransaction"
                    , "現在のトランザクションをロールバックします。."
                    );
                descriptions.Add(
                    "Connection.Schema"
                    , "コネクションオブジェクトが属するスキーマを取得します。"
                    );
                // Connection.SqlInfo speaks of the SQL dialect. The SqlDialectInfo group further
                // down holds the per-property texts for that object, under the SqlDialectInfo
                // prefix rather than Connection.
                descriptions.Add(
                    "Connection.SqlInfo"
                    , "コネクションがサポートするSQLダイアレクトを取得します。"
                    );
                // CustomProviderInfo entries start here. AssemblyName and the various TypeName
                // keys describe what a custom provider needs. The messages table has the matching
                // failures, for example "Data provider DLL not found. AssemblyName=" and
                // "Connection type not found in the data provider DLL. ConnectionTypeName=".
                descriptions.Add(
                    "CustomProviderInfo.AssemblyName"
                    , ".NETデータプロバイダを提供するアセンブリ名を取得または設定します。"
                    );
                descriptions.Add(
                    "CustomProviderInfo.CommandTypeName"
                    , "IDbCommandインターフェースを提供する型のフルネームを取得または設定します。"
                    );
                descriptions.Add(
                    "CustomProviderInfo.ConnectionTypeName"
                    , "IDbConnectionインターフェースを提供する型のフルネームを取得または設定します。"
                    );
                descriptions.Add(
                    "CustomProviderInfo.DataAdapterTypeName"
                    , "IDbDataAdapterインターフェースを提供する型のフルネームを取得または設定します。"
                    );
                descriptions.Add(
                    "CustomProviderInfo.NativeTypeTypeName"
                    , "ネイティブ データベース型列挙型のフルネームを取得または設定します。 "
                    );
                // The braces {1} and {2} in this value, and {0} and {1} in SqlParameterNameFormat
                // below, are literal description text. Nothing in this method pairs descriptions
                // with format arguments.
                descriptions.Add(
                    "CustomProviderInfo.ParameterNameFormat"
                    , "number {1}とname {2}という形式のパラメータから、parameter.ParameterNameのパラメータ値を生成するために用いられる書式文字列を取得または設定します。"
                    );
                descriptions.Add(
                    "CustomProviderInfo.ParameterNativeTypeProperty"
                    , "パラメータのネイティブのデータ型を指定する、パラメータクラスのプロパティ名を取得または設定します。"
                    );
                descriptions.Add(
                    "CustomProviderInfo.ParameterTypeName"
                    , "IDbDataParameterインターフェースを提供する型のフルネームを取得または設定します。"
                    );
                descriptions.Add(
                    "CustomProviderInfo.SqlParameterNameFormat"
                    , "SQL文内で、number {0}とname {1} という形式のパラメータから、パラメータ名を生成するために用いられる書式文字列を取得または設定します。"
                    );
                // DataField entries start here. Name and Ordinal both refer to the
                // DataFieldCollection, and their texts quote that type name in Latin script.
                descriptions.Add(
                    "DataField.DataTable"
                    , "フィールドが属するC1DataTableオブジェクトを取得します。"
                    );
                descriptions.Add(
                    "DataField.DataType"
                    , "データフィールドのデータ型を取得します。"
                    );
                descriptions.Add(
                    "DataField.ExtendedProperties"
                    , "フィールドに関連する、カスタムユーザー情報のコレクションを取得します。"
                    );
                descriptions.Add(
                    "DataField.Name"
                    , "DataFieldCollectionオブジェクト内のフィールド名を取得します。 "
                    );
                descriptions.Add(
                    "DataField.Ordinal"
                    , "DataFieldCollectionオブジェクト内のフィールドの位置を取得します。 "
                    );
                descriptions.Add(
                    "DataField.SchemaField"
                    , "フィールドの基礎となる、スキーマのFieldオブジェクトを取得します。"
                    );
                // DataItem.DataRow is the reverse of C1DataRow.DataItem above. Both keys must
                // exist for both lookups to succeed, since neither is derived from the other.
                descriptions.Add(
                    "DataItem.DataRow"
                    , "このデータアイテムが表すC1DataRowオブジェクトを取得します。"
                    );
                // DataSetDef has three keys. CacheProperties points at the CacheProperties group
                // above, and FieldDefaults at the FieldDefaults group below, by name only.
                descriptions.Add(
                    "DataSetDef.CacheProperties"
                    , "キャッシュの設定を含むCachePropertiesオブジェクトを取得します。"
                    );
                descriptions.Add(
                    "DataSetDef.Description"
                    , "データセットの説明を取得または設定します。"
                    );
                descriptions.Add(
                    "DataSetDef.FieldDefaults"
                    , "このデータセットを通してフィールドがアクセスするときに用いられるデフォルトの設定を含む、FieldDefaultsオブジェクトを取得します。 "
                    );
                // DbTable entries start here. SelectCommandText and SelectCommandType apply when
                // DataMode = SqlBased. The messages key "SelectCommandText property can be used
                // only with DataMode=SqlBased." carries the same rule as an error.
                descriptions.Add(
                    "DbTable.Connection"
                    , "テーブルで用いられるConnectionオブジェクトを取得または設定します。"
                    );
                descriptions.Add(
                    "DbTable.DataMode"
                    , "テーブルのデータモードを取得または設定します。"
                    );
                descriptions.Add(
                    "DbTable.DbTableName"
                    , "テーブルの基礎となる、データベースのテーブル名を取得または設定します。"
                    );
                descriptions.Add(
                    "DbTable.SelectCommandText"
                    , "DataMode = SqlBasedの場合に、データを取り出すのに用いられるコマンドのテキストを取得または設定します。 "
                    );
                descriptions.Add(
                    "DbTable.SelectCommandType"
                    , "DataMode = SqlBasedの場合に、SelectCommandTextをどのように解釈するためのTextHowを示します。"
                    );
                // DbTableField entries start here. UpdateIgnore, UpdateLocate, UpdateRefresh and
                // UpdateSet are four independent flags with one sentence each. The messages table
                // has related errors such as "There are no fields for database UPDATE in table ".
                descriptions.Add(
                    "DbTableField.DataSourceReadOnly"
                    , "データベース内のフィールド値が変更可能かどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "DbTableField.DbFieldName"
                    , "このフィールドの基礎となるデータベースのフィールド名を取得または設定します。 "
                    );
                descriptions.Add(
                    "DbTableField.UpdateIgnore"
                    , "更新のために、フィールド値をデータベース（サーバー）に送信するかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "DbTableField.UpdateLocate"
                    , "更新しようとしているデータベースのレコードの位置を見つけるために、このフィールド値を用いるかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "DbTableField.UpdateRefresh"
                    , "データベースのレコード更新後に、表示を更新し、データベースからをフィールド値を取り出すかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "DbTableField.UpdateSet"
                    , "フィールド値をデータベースのレコード内に設定するかどうかを示す値を取得または設定します。"
                    );
                // Diagram has four keys. TableViews and ViewRelations return collections whose
                // element types, TableView and ViewRelation, have their own key groups further
                // down.
                descriptions.Add(
                    "Diagram.Name"
                    , "ダイアグラムオブジェクトの名前を取得または設定します。"
                    );
                descriptions.Add(
                    "Diagram.Schema"
                    , "ダイアグラムが属するスキーマを取得します。"
                    );
                descriptions.Add(
                    "Diagram.TableViews"
                    , "テーブルビューのコレクションを取得します。 "
                    );
                descriptions.Add(
                    "Diagram.ViewRelations"
                    , "ビューのリレーションのコレクションを取得します。 "
                    );
                // Field entries start here and form the largest per-type group after C1DataSet.
                // AllowDbNull's value mentions both null and the empty string, which relates to
                // the ConvertEmptyToNull and ConvertNullToEmpty keys further down.
                descriptions.Add(
                    "Field.AllowDbNull"
                    , "このフィールドにヌル値または空文字列が許可されるかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.AutoIncrement"
                    , "フィールドが、テーブルへの新規追加行に対して、自動的に増分した値を受け取るかどうかを示す値を取得または設定します。"
                    );
                // AutoIncrementSeed and AutoIncrementStep both apply when AutoIncrement is set to
                // something other than None. None is quoted in Latin script inside each value.
                descriptions.Add(
                    "Field.AutoIncrementSeed"
                    , "フィールドに対して用いる、None以外のAutoIncrementプロパティの値による初期値を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.AutoIncrementSequenceName"
                    , "サーバー上の自動インクリメントで用いる、シーケンスまたはジェネレータ データベース オブジェクト名を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.AutoIncrementStep"
                    , "None以外のAutoIncrementプロパティの値で、フィールドの増分を取得または設定します。 "
                    );
                // CalculationCondition, CalculationExpression, CalculationFireEvent and
                // Calculations describe field calculations. The messages key "Circular
                // dependencies detected in calculation expressions." is the related error
                // sentence.
                descriptions.Add(
                    "Field.CalculationCondition"
                    , "計算の適用を定義する、オプションとしてのブール式を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.CalculationExpression"
                    , "計算結果を生成する式を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.CalculationFireEvent"
                    , "計算が、同じイベントを、ユーザーによるフィールド修正としてトリガするかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.Calculations"
                    , "フィールド計算のコレクションを取得します。 "
                    );
                // ConstraintCondition, ConstraintErrorDescription, ConstraintExpression and
                // Constraints describe field constraints. The messages keys "Invalid Constraint
                // condition" and "Invalid Constraint expression" are their error texts and differ
                // in case from these keys.
                descriptions.Add(
                    "Field.ConstraintCondition"
                    , "制約の適用性を定義する、オプションのブール式を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.ConstraintErrorDescription"
                    , "制約が満たされないときに発生する、例外エラーの記述として使用される文字列を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.ConstraintExpression"
                    , "制約をテストするために用いられるブール式を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.Constraints"
                    , "フィールドの制約のコレクションである、ConstraintInfoオブジェクトを取得します。 "
                    );
                // Field.ConvertEmptyToNull and Field.ConvertNullToEmpty share member names with
                // FieldDefaults below. Each pair is stored under its own prefix with different
                // wording, so changing the defaults' texts leaves the per-field texts unchanged.
                descriptions.Add(
                    "Field.ConvertEmptyToNull"
                    , "DbNullの値として、空文字列が保存されているかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.ConvertNullToEmpty"
                    , "文字列フィールドのDbNull値が、空文字列として返されたかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.DefaultValue"
                    , "新規行を作成するときの、フィールドのデフォルト値を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.Description"
                    , "フィールドの説明を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.EffectiveAllowDbNull"
                    , "実行時における、AllowDbNullプロパティの有効値を取得します。 "
                    );
                descriptions.Add(
                    "Field.EffectiveReadOnly"
                    , "実行時における、ReadOnlyプロパティの有効値を取得します。"
                    );
                descriptions.Add(
                    "Field.EffectiveReadOnlyUnlessNew"
                    , "実行時における、ReadOnlyUnlessNewプロパティの有効値を取得します。 "
                    );
                descriptions.Add(
                    "Field.EffectiveUserReadOnly"
                    , "実行時の UserReadOnly プロパティの有効値を取得します。"
                    );
                // MaxLength, Precision and Scale describe size limits. The texts count length in
                // characters, precision in digits and scale as a decimal position; nothing here
                // validates values against them.
                descriptions.Add(
                    "Field.MaxLength"
                    , "文字フィールドの最大長を、文字単位で取得または設定します。"
                    );
                descriptions.Add(
                    "Field.Name"
                    , "フィールド名を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.NativeDbType"
                    , "基盤となるデータベースのネイティブな型として、フィールドの型を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.Precision"
                    , "フィールド値を表すために使用される数の、最大桁数を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.PrimaryKey"
                    , "フィールドが、テーブルの主キーに属するかどうかを示す値を取得または設定します。 "
                    );
                // ReadOnly, ReadOnlyUnlessNew and UserReadOnly are three separate flags, each with
                // an Effective key above. That gives six keys for the read-only family in Field
                // alone.
                descriptions.Add(
                    "Field.ReadOnly"
                    , "フィールド値の修正が許可されるかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.ReadOnlyUnlessNew"
                    , "新規追加行にのみフィールド値の修正を許可するかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.Scale"
                    , "フィールド値内の小数点の位置を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.Type"
                    , "フィールドデータの型を取得または設定します。"
                    );
                descriptions.Add(
                    "Field.Unique"
                    , "各行のフィールド値がユニークである必要があるかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "Field.UserReadOnly"
                    , "連結コントロールを用いたフィールド値の変更を許可するかどうかを示す値を、取得または設定します。"
                    );
                // FieldDefaults has two keys that mirror Field.ConvertEmptyToNull and
                // Field.ConvertNullToEmpty. The second value ends in a trailing space, which is
                // stored as part of the string.
                descriptions.Add(
                    "FieldDefaults.ConvertEmptyToNull"
                    , "空文字がDbNull値として文字フィールドに入るかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "FieldDefaults.ConvertNullToEmpty"
                    , "空文字がDbNull値として文字フィールドから戻されるかどうかを示す値を取得または設定します。 "
                    );
                // JoinCondition has ChildField, Owner and ParentField. The messages table pairs
                // ParentField and ChildField in errors such as "ParentField and ChildField types
                // are not equal in join {0}."
                descriptions.Add(
                    "JoinCondition.ChildField"
                    , "結合条件の子フィールドを取得または設定します。"
                    );
                descriptions.Add(
                    "JoinCondition.Owner"
                    , "結合オブジェクトが属するコレクションを取得します。"
                    );
                descriptions.Add(
                    "JoinCondition.ParentField"
                    , "結合条件の親フィールドを取得または設定します。 "
                    );
                // Relation entries start here. Cardinality's text names RelationCardinalityEnum in
                // Latin script, and Parent and Child are described as tables, unlike
                // ViewRelation.Parent and Child, which are table views.
                descriptions.Add(
                    "Relation.Cardinality"
                    , "RelationCardinalityEnum値のひとつを取得または設定します。 "
                    );
                descriptions.Add(
                    "Relation.Child"
                    , "リレーションの子テーブルを取得または設定します。 "
                    );
                descriptions.Add(
                    "Relation.Description"
                    , "リレーションの説明を取得または設定します。"
                    );
                descriptions.Add(
                    "Relation.Name"
                    , "リレーション名を取得または設定します。 "
                    );
                descriptions.Add(
                    "Relation.Parent"
                    , "リレーションの親テーブルを取得または設定します。 "
                    );
                descriptions.Add(
                    "Relation.Schema"
                    , "リレーションが属するスキーマを取得します。 "
                    );
                // Schema entries list its four collections and the Load and Save methods. Load and
                // Save each mention a file or a stream in a single sentence.
                descriptions.Add(
                    "Schema.Connections"
                    , "結合コレクションを取得します。 "
                    );
                descriptions.Add(
                    "Schema.DataSetDefs"
                    , "データセット定義コレクションを取得します。 "
                    );
                descriptions.Add(
                    "Schema.Load"
                    , "ファイルまたはストリームからスキーマをロードします。"
                    );
                descriptions.Add(
                    "Schema.Relations"
                    , "リレーション コレクションを取得します。 "
                    );
                descriptions.Add(
                    "Schema.Save"
                    , "ファイルまたはストリームにスキーマを保存します。"
                    );
                descriptions.Add(
                    "Schema.Tables"
                    , "テーブル コレクションを取得します。 "
                    );
                // SessionCacheProperties.CacheCompressed and SessionCacheProperties.Compressed
                // carry the same meaning in nearly the same sentence; one value ends in a trailing
                // space. A Hashtable accepts equal or near-equal values freely as long as the keys
                // differ.
                descriptions.Add(
                    "SessionCacheProperties.CacheCompressed"
                    , "キャッシュ中のデータを圧縮するかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "SessionCacheProperties.ChangesCacheCompressed"
                    , "変更したキャッシュを圧縮するかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "SessionCacheProperties.Compressed"
                    , "キャッシュ中のデータを圧縮するかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "SessionCacheProperties.DefaultStorage"
                    , "セッションのキャッシュメソッド内でデフォルトで使用されるキャッシュストレージを取得または設定します。 "
                    );
                descriptions.Add(
                    "SessionCacheProperties.StoragePath"
                    , "キャッシュ一時ファイルへのパスを取得または設定します。 "
                    );
                // SimpleRelation entries start here. DeleteCascadeRule, EnforceConstraints,
                // UpdateCascadeRule and UpdateCascadeServer each appear again in the messages
                // table as "Conflicting ... property value in relations: " sentences.
                descriptions.Add(
                    "SimpleRelation.DeleteCascadeRule"
                    , "親キーが削除されるときに、子の行に適用されるアクションを指定する値を取得または設定します。 "
                    );
                descriptions.Add(
                    "SimpleRelation.EnforceConstraints"
                    , "親のない子の行を禁止するルールを実行するかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "SimpleRelation.Joins"
                    , "リレーションの結合コレクションを取得します。 "
                    );
                descriptions.Add(
                    "SimpleRelation.UpdateCascadeRule"
                    , "親キーが修正されるときに、子の行に適用されるアクションを指定する値を取得または設定します。 "
                    );
                descriptions.Add(
                    "SimpleRelation.UpdateCascadeServer"
                    , "親のキー値が修正されるときに、データベースが子のキー値の更新も合わせて行うかどうかを示す値を取得または設定します。 "
                    );
                // SqlDialectInfo entries start here. AddAsToTableAlias, AlwaysEscapeNames and
                // DefaultInInsertValues quote SQL keywords such as AS, INSERT, VALUES() and
                // DEFAULT unchanged in the Japanese text.
                descriptions.Add(
                    "SqlDialectInfo.AddAsToTableAlias"
                    , "テーブル名とテーブルエイリアスの間に AS を追加するかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "SqlDialectInfo.AlwaysEscapeNames"
                    , "予約キーワードとの衝突をさけるため、すべてのテーブル名および列名を引用符で囲むかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "SqlDialectInfo.Connection"
                    , "このオブジェクトが属するConnectionオブジェクトを取得します。 "
                    );
                descriptions.Add(
                    "SqlDialectInfo.DefaultInInsertValues"
                    , "INSERTステートメント内のVALUES()リストで、DEFAULTキーワードをサポートするかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "SqlDialectInfo.IdentityColumnLastValueSelect"
                    , "現在のデータベース接続において、前回アサインされたアイデンティティ（自動インクリメント）の値を取得または設定します。"
                    );
                // The member name here ends in Enum, and the key is stored with that exact name.
                // Its value describes retrieving an auto-increment key before, after or within the
                // INSERT.
                descriptions.Add(
                    "SqlDialectInfo.IdentityColumnRetrieveModeEnum"
                    , "挿入行に対する自動インクリメントキー値をどのように（INSERT コマンドの前、後または同じスコープ内で）取得するかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "SqlDialectInfo.NameQuote"
                    , "名前の引用規則を示す、SqlQuoteEnum値のひとつを取得または設定します。 "
                    );
                descriptions.Add(
                    "SqlDialectInfo.Syntax"
                    , "SQLダイアレクト構文を示す、SqlSyntaxEnum値のひとつを取得または設定します。 "
                    );
                // Table entries start here. IgnoreDeleteError, UpdateLocateMode and
                // UpdateRefreshMode describe database update behaviour. Table.Name and
                // Table.Schema duplicate member names used by other types and are kept apart by
                // the prefix.
                descriptions.Add(
                    "Table.Fields"
                    , "テーブルフィールドのコレクションを取得します。 "
                    );
                descriptions.Add(
                    "Table.IgnoreDeleteError"
                    , "データベース中で削除されるレコードがない場合、エラーと解釈するかどうかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "Table.Name"
                    , "テーブル名を取得または設定します。"
                    );
                descriptions.Add(
                    "Table.Schema"
                    , "テーブルの属するスキーマを取得します。 "
                    );
                descriptions.Add(
                    "Table.UpdateLocateMode"
                    , "最新版のデータベースのレコードを見つけるときに、どのフィールド値を参加させるかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "Table.UpdateRefreshMode"
                    , "データベースの更新後にどのようにリフレッシュを行うかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "TableField.Table"
                    , "フィールドが属するテーブルを取得します。 "
                    );
                // TableView entries start here. AutoEndAddNew quotes EndEdit, and DataAccessMode's
                // value speaks of fetching into a data view; the virtual-mode keys that follow
                // depend on that mode.
                descriptions.Add(
                    "TableView.AutoEndAddNew"
                    , "主キーが一度定義された場合、新規に追加された行に自動的にEndEditを呼び出すべきかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "TableView.DataAccessMode"
                    , "データベースからデータビューに、どのようにデータを取り出すかを示す値を取得または設定します。"
                    );
                descriptions.Add(
                    "TableView.Diagram"
                    , "テーブルビューが属するダイアグラムを取得します。"
                    );
                descriptions.Add(
                    "TableView.ExposedInBinding"
                    , "テーブルビューがデータ連結（連結コントロールのDataMember プロパティに表示）に使用されるかどうかを指定する値を取得または設定します。"
                    );
                descriptions.Add(
                    "TableView.FetchIndex"
                    , "テーブルビューの取出し順を取得または設定します。"
                    );
                descriptions.Add(
                    "TableView.Fields"
                    , "テーブルビューのフィールドのコレクションを取得します。"
                    );
                descriptions.Add(
                    "TableView.FillIgnore"
                    , "データセットにデータが設定されたとき、テーブルビューをスキップするかどうかを示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "TableView.FillSort"
                    , "テーブルビューにデータを設定するためのソートフィールドおよびソート順を取得または設定します。 "
                    );
                // The MemoryResident value ends with a parenthesised condition that it is usable
                // only in read-only mode. The messages table states the same rule as an error
                // beginning "MemoryResident table view must be ReadOnly".
                descriptions.Add(
                    "TableView.MemoryResident"
                    , "パフォーマンスを最適化するために、常にメモリにテーブルビューのデータのすべてを保存するかどうかを示す値を取得または設定します（読み取り専用モードでのみ使用可）。"
                    );
                descriptions.Add(
                    "TableView.Name"
                    , "テーブルビュー名を取得または設定します。 "
                    );
                descriptions.Add(
                    "TableView.Table"
                    , "テーブルビューのベースとなるテーブルを取得します。 "
                    );
                descriptions.Add(
                    "TableView.VirtualConsolidateRows"
                    , "（VirtualAutomaticモードにおいて）すべての行を取得した後、テーブルビューの行セットを再度ビルドするかどうかを示す値を取得または設定します。"
                    );
                // VirtualSegmentCount and VirtualSegmentSize describe virtual-mode segments by
                // count and by rows per segment. The two threshold keys after VirtualSegmentSize
                // are placed out of alphabetical order, which has no effect because a Hashtable
                // keeps no order.
                descriptions.Add(
                    "TableView.VirtualSegmentCount"
                    , "仮想モードにおける、キャッシュ中のセグメントの最大数を取得または設定します。 "
                    );
                descriptions.Add(
                    "TableView.VirtualSegmentSize"
                    , "仮想モードにおいて、データベースから取得した行セグメントのサイズ（行数）を取得または設定します。 "
                    );
                // Both threshold values state a range of 0 to 100 percent in the text. That range
                // is only words in this table; nothing here checks any value against it.
                descriptions.Add(
                    "TableView.VirtualAsyncThreshold"
                    , "「プリエンプティブ取得ゾーン」と見なされるセグメントの終端までの距離を（仮想モードで）決定する値（0～100 %）を取得または設定します。"
                    );
                descriptions.Add(
                    "TableView.VirtualSyncThreshold"
                    , "「強制取得ゾーン」と見なされるセグメントの終端までの距離を（仮想モードで）決定する値（0～100 %）を取得または設定します。"
                    );
                // TableViewField has TableField and TableView. These two keys describe the field's
                // base table field and its owning table view, mirroring TableField.Table above.
                descriptions.Add(
                    "TableViewField.TableField"
                    , "フィールドのベースとなるテーブルフィールドを取得または設定します。"
                    );
                descriptions.Add(
                    "TableViewField.TableView"
                    , "フィールドが属するテーブルビューを取得または設定します。 "
                    );
                // ViewRelation entries start here. Cardinality is described as derived from the
                // underlying relation's cardinality with possible inversion, and it is the only
                // ViewRelation key described as get-only.
                descriptions.Add(
                    "ViewRelation.Cardinality"
                    , "可能な転換を持つリレーションのカーディナリティによって決定される、ビューのリレーションカーディナリティを取得します。 "
                    );
                descriptions.Add(
                    "ViewRelation.Child"
                    , "子のテーブルビューを取得または設定します。 "
                    );
                descriptions.Add(
                    "ViewRelation.Description"
                    , "ビューのリレーションの説明を取得または設定します。"
                    );
                descriptions.Add(
                    "ViewRelation.Diagram"
                    , "ビューのリレーションが属するダイアグラムを取得します。 "
                    );
                descriptions.Add(
                    "ViewRelation.ExposedInBinding"
                    , "リレーションがデータ連結に使用されるかどうかを示す値（連結コントロールのDataMemberプロパティ内に表示されます）を取得または設定します。"
                    );
                // GetRowsEvent and OneWay both refer to the GetChildRows and GetParentRow events
                // by name. The messages table has the matching errors, such as "Relation does not
                // support GetParentRow: ".
                descriptions.Add(
                    "ViewRelation.GetRowsEvent"
                    , "GetChildRowsイベントおよびGetParentRowイベント内で、リレーションをコードで指定するかどうか（テーブル間のリレーションをベースにしない）を示す値を取得または設定します。 "
                    );
                descriptions.Add(
                    "ViewRelation.Name"
                    , "ビューのリレーション名を取得または設定します。"
                    );
                descriptions.Add(
                    "ViewRelation.OneWay"
                    , "GetChildRowsイベント内で、コードで指定するリレーションに対し、GetParentRowが利用できるかどうかを示す値を指定します。"
                    );
                descriptions.Add(
                    "ViewRelation.Parent"
                    , "親のテーブルビューを取得または設定します。 "
                    );
                // ViewRelation.Relation is the last description key. The categories table begins
                // after it, so an exception raised anywhere in the descriptions block leaves
                // categories, messages and forms empty of these entries.
                descriptions.Add(
                    "ViewRelation.Relation"
                    , "ビューのリレーションのベースとなる、テーブル間のリレーションを取得または設定します。"
                    );

                // Category keys are single English words without spaces, and their values are
                // short Japanese captions. Like the other tables, each key may be added only once
                // per table.
                categories.Add(
                    "AddNew"
                    , "新規追加"
                );
                categories.Add(
                    "Data"
                    , "データ"
                );
                categories.Add(
                    "Delete"
                    , "削除"
                );
                categories.Add(
                    "Edit"
                    , "編集"
                );
                categories.Add(
                    "ErrorHandling"
                    , "エラー処理"
                );
                // The key "Fill" maps to a word also used for setting data elsewhere in this file.
                // The messages key "Fetching data (Fill)" uses a different Japanese word; the two
                // tables are independent.
                categories.Add(
                    "Fill"
                    , "設定"
                );
                categories.Add(
                    "Misc"
                    , "その他"
                );
                categories.Add(
                    "Modification"
                    , "修正"
                );
                // "Schema" is also a key in messages with the same value. Because categories and
                // messages are different Hashtable objects, the same key can appear in both
                // without Add throwing.
                categories.Add(
                    "Schema"
                    , "スキーマ"
                );
                // "Update" appears in messages too, with the same Japanese value. Keeping both
                // entries lets either table answer for the word on its own.
                categories.Add(
                    "Update"
                    , "更新"
                );

                // Message keys are the exact English source text, and this one starts with a
                // space. The Japanese value starts with a space too, so a fragment looked up and
                // appended to other text keeps the same spacing in both languages.
                messages.Add(
                    " - Business Logic Events"
                    , " - ビジネスロジックイベント"
                    );
                messages.Add(
                    " (inverted)"
                    , " （逆方向）"
                    );
                // " (SQL)" maps to itself, leading space included. A lookup still succeeds and
                // returns the same text, where a key that was not added would yield null.
                messages.Add(
                    " (SQL)"
                    , " (SQL)"
                    );
                // " in initialization" and " is not allowed" are further space-led fragments. Each
                // value keeps the leading space, and " is not allowed" gains a Japanese full stop
                // at the end.
                messages.Add(
                    " in initialization"
                    , " 初期化中"
                    );
                messages.Add(
                    " is not allowed"
                    , " は許可されていません。"
                    );
                messages.Add(
                    " is not allowed with current property settings."
                    , " このプロパティの設定では許可されていません。"
                    );
                messages.Add(
                    " Properties"
                    , " プロパティ"
                    );
                // "(None)" and "(none)" are two keys because Hashtable compares strings
                // case-sensitively by default. Their values also differ: the first uses full-width
                // parentheses and the second ASCII ones.
                messages.Add(
                    "(None)"
                    , "（なし）"
                    );
                messages.Add(
                    "(none)"
                    , "(なし)"
                    );
                // Keys wrapped in angle brackets keep the brackets and the trailing "..." in their
                // values. A caller matching the English text must include the brackets.
                messages.Add(
                    "<Connect to database to retrieve fields...>"
                    , "<フィールドを取得するためにデータベースに接続...>"
                    );
                messages.Add(
                    "<Connect to database to retrieve table names...>"
                    , "<テーブル名を取得するためにデータベースに接続...>"
                    );
                messages.Add(
                    "<Custom...>"
                    , "<カスタム...>"
                    );
                messages.Add(
                    "<Edit connection...>"
                    , "<接続の編集...>"
                    );
                messages.Add(
                    "<user-defined>"
                    , "<ユーザー定義>"
                    );
                // This key and the next differ only by a trailing space in the second. They are
                // two entries with two different Japanese values, so the exact English string
                // chosen by the caller decides which translation is returned.
                messages.Add(
                    "About VelteNor DataObjects"
                    , "バージョン情報"
                    );
                messages.Add(
                    "About VelteNor DataObjects "
                    , "VelteNor DataObjects のバージョン情報"
                    );
                // The slot {0} moves to the front of the Japanese value. Filled as a composite
                // format with "Schema Designer", the key would give "About Schema Designer..." and
                // the value "Schema Designer のバージョン情報...".
                messages.Add(
                    "About {0}..."
                    , "{0} のバージョン情報..."
                    );
                // Long keys like this must match the English sentence byte for byte, including
                // "C1DataSet.AcceptChanges()" and the final period. Any change to the English
                // wording used at the call site makes the lookup return null.
                messages.Add(
                    "AcceptChanges for individual tables used with 1-M relation in a composite table is not allowed. Use C1DataSet.AcceptChanges() to accept changes in the whole data set."
                    , "複合テーブルの1-Mリレーションで使われる各テーブルに対しては、AcceptChangesは許可されません。データセット全体の変更を受け入れるためのC1DataSet.AcceptChanges()を使ってください。"
                    );
                messages.Add(
                    "AcceptChanges is allowed only for data tables representing simple schema tables."
                    , "AcceptChangesは、単純スキーマテーブルを表すデータテーブルに対してのみ許可されます。"
                    );
                messages.Add(
                    "Action canceled by event code."
                    , "イベントのコードによってアクションがキャンセルされました。"
                    );
                messages.Add(
                    "Add absent fields"
                    , "不足フィールドを追加"
                    );
                messages.Add(
                    "Adding a new row"
                    , "新規行の追加"
                    );
                messages.Add(
                    "Adding this row would create a duplicate primary key row in the composite table."
                    , "この行を追加すると、複合テーブルの主キー行を重複して作成することになります。"
                    );
                messages.Add(
                    "ADO.NET Connection:"
                    , "ADO.NET 接続:"
                    );
                messages.Add(
                    "Alias"
                    , "エイリアス"
                    );
                messages.Add(
                    "Aliases"
                    , "エイリアス"
                    );
                messages.Add(
                    "All existing schema objects will be deleted. Continue?"
                    , "既存のスキーマオブジェクトはすべて削除されます。続けてもよろしいですか？"
                    );
                messages.Add(
                    "All fields of a composite table must be CompositeTableField objects."
                    , "複合テーブルのすべてのフィールドはCompositeTableFieldオブジェクトでなければなりません。"
                    );
                // This message states the composite-diagram rule that every TableView except the
                // first has exactly one parent. The related messages keys about loops and multiple
                // parents follow further down.
                messages.Add(
                    "All TableView objects in a composite table diagram except the first one must have exactly one parent."
                    , "複合テーブルダイアグラムのすべてのTableViewオブジェクトは、最初のものを除き、親が一つでなければなりません。"
                    );
                messages.Add(
                    "An element of tableRows is neither a C1DataRow and an ICollection."
                    , "tableRowsの要素は、C1DataRowまたはICollectionのいずれでもありません。"
                    );
                messages.Add(
                    "Are you sure you want to commit the changes to the database?"
                    , "データベースに変更をコミットしますか？"
                    );
                messages.Add(
                    "Borland Data Provider"
                    , "Borlandデータプロバイダ"
                    );
                // Keys that end in a space or a colon, such as this one, carry no {0} slot. Any
                // name the caller appends comes after the whole translated sentence, including its
                // Japanese full stop.
                messages.Add(
                    "Both Name and alias are empty for TableView "
                    , "TableViewに対する名前とエイリアスがありません。"
                    );
                messages.Add(
                    "Bound table must have non-empty Connection and DbTableName"
                    , "結合テーブルは、空でないConnectionおよびDbTableNameを持たねばなりません。"
                    );
                messages.Add(
                    "Business Logic Events"
                    , "ビジネスロジックイベント"
                    );
                messages.Add(
                    "C1 DataObjects"
                    , "C1 DataObjects"
                    );
                messages.Add(
                    "C1 DataObjects Error"
                    , "C1 DataObjectsのエラー"
                    );
                messages.Add(
                    "C1DataExpress component does not contain any tables."
                    , "C1DataExpress コンポーネントにテーブルが含まれていません。"
                    );
                // The three serialization keys state conditions on DataLibrary, SchemaDef and
                // DataSetDef. The property names stay in Latin script, so they read the same in
                // both languages.
                messages.Add(
                    "C1DataSet can be serialized only if it has non-empty DataLibrary property and empty SchemaDef property."
                    , "C1DataSetは、DataLibraryプロパティが空値でなく、かつSchemaDefが空値のときにのみシリアル化可能です。"
                    );
                messages.Add(
                    "C1DataSet cannot be serialized with empty DataSetDef property."
                    , "C1DataSetは、DataSetDefプロパティが空値の場合にはシリアル化できません。"
                    );
                messages.Add(
                    "C1DataSet has DataLibrary, SchemaClassName or DataSetDef different from this data set."
                    , "C1DataSetは、このデータセットとは異なるDataLibrary、SchemaClassNameまたはDataSetDefを持っています。"
                    );
                messages.Add(
                    "C1DataSet.DataLibrary/SchemaClassName properties have invalid values or the class they represent does not contain a public C1SchemaDef component."
                    , "C1DataSet.DataLibrary/SchemaClassNameプロパティは、不正な値、またはパブリックのC1SchemaDefコンポーネントを含まない表現のクラスを持っています。"
                    );
                messages.Add(
                    "C1DataView.IsDefault=True requires non-empty C1DataView.TableViewName."
                    , "C1DataView.IsDefault=Trueとなるには、C1DataView.TableViewNameが空値以外でなければなりません。"
                    );
                messages.Add(
                    "C1ExpressTable.DataAdapter property can be specified only if C1ExpressTable.SelectCommandText is not empty."
                    , "C1ExpressTable.DataAdapterプロパティは、C1ExpressTable.SelectCommandTextが空値でないときにのみ指定することができます。"
                    );
                messages.Add(
                    "C1TableLogic.DataAdapter must inherit from System.Data.Common.DbDataAdapter."
                    , "C1TableLogic.DataAdapterは、System.Data.Common.DbDataAdapterから継承されなければなりません。"
                    );
                messages.Add(
                    "C1TableLogic.DataAdapter property can be specified only if DbTable.DataMode = SqlBased."
                    , "C1TableLogic.DataAdapterプロパティは、DbTable.DataMode = SqlBasedの場合にのみ指定することができます。"
                    );
                // Comparison operators such as "!=" and "=" are kept inside the Japanese values
                // unchanged. For example, "CacheModeEnum != NotCached" appears identically in key
                // and value.
                messages.Add(
                    "Cached table views (CacheModeEnum != NotCached) must have DataAccessMode = Static."
                    , "キャッシュテーブルビュー(CacheModeEnum != NotCached)では、DataAccessMode = Staticでなければなりません。"
                    );
                messages.Add(
                    "Cached tables (CacheModeEnum != NotCached) must have primary keys."
                    , "キャッシュテーブル(CacheModeEnum != NotCached)は、主キーを持たねばなりません。"
                    );
                messages.Add(
                    "Calculations"
                    , "計算値"
                    );
                // The DLL file names named in these three keys are reproduced unchanged in their
                // values. A user told which file to check sees the same file name in either
                // language.
                messages.Add(
                    "Cannot create Borland Data Provider connection object. Check that Borland.Data.Peovider.dll is properly installed."
                    , "Borland Data Providerコネクションオブジェクトを生成できません。Borland.Data.Peovider.dllが正しくインストールされているかどうか、チェックしてください。"
                    );
                messages.Add(
                    "Cannot create Microsoft Data Provider for Oracle connection object. Check that System.Data.OracleClient.dll is properly installed."
                    , "Microsoft Data Provider for Oracleコネクションオブジェクトを作成できません。System.Data.OracleClient.dllが正しくインストールされているかどうかチェックしてください。"
                    );
                messages.Add(
                    "Cannot create Oracle Data Provider connection object. Check that Oracle.DataAccess.dll is properly installed."
                    , "Oracle Data Providerコネクションオブジェクトを作成できません。Oracle.DataAccess.dllが正しくインストールされているかどうかチェックしてください。"
                    );
                messages.Add(
                    "Cannot find the help file. C1DataObjects may not be correctly installed."
                    , "ヘルプファイルが見つかりません。C1DataObjectsが正しくインストールされているかどうかチェックしてください。"
                    );
                messages.Add(
                    "Can't add children to a newly added parent row until EndEdit is called."
                    , "EndEditが呼び出されるまで、新規に追加された親の行に子を追加することはできません。"
                    );
                messages.Add(
                    "Can't assign a data set to itself."
                    , "自分自身にデータセットをアサインすることはできません。"
                    );
                messages.Add(
                    "Can't create data objects assembly. File: {0} Directory: {1} Error: {2}"
                    , "データオブジェクトアセンブリを生成できません。ファイル：{0}　ディレクトリ：{1}　エラー：{2}"
                    );
                messages.Add(
                    "Can't locate row for refreshing after update"
                    , "更新後にリフレッシュするための行を配置できません。"
                    );
                messages.Add(
                    "Can't locate row for updating. It must have been changed by another user"
                    , "更新のための行を配置できません。他のユーザーによって変更されていなければなりません。"
                    );
                // The three Connection.DbConnection and DbTransaction keys state an order of
                // setup: DbConnection first, then DbTransaction, and neither after Open created
                // them automatically. The table only holds the texts; the rule lives with the code
                // that raises them.
                messages.Add(
                    "Can't set Connection.DbConnection after DbConnection was created automatically in Open."
                    , "オープン中に自動的にDbConnectionが生成された後は、Connection.DbConnectionを設定できません。"
                    );
                messages.Add(
                    "Can't set Connection.DbTransaction after DbTransaction was started automatically in Open."
                    , "オープン中に自動的にDbTransactionが開始した後は、Connection.DbTransactionを設定できません。"
                    );
                messages.Add(
                    "Can't set Connection.DbTransaction for DbConnection opened automatically in Open. Set Connection.DbConnection before setting Connection.DbTransaction."
                    , "オープン中に自動的に開いたDbConnectionに対し、Connection.DbTransactionを設定することはできません。Connection.DbTransactionを設定する前にConnection.DbConnectionを設定してください。"
                    );
                // "Cardinality: {0}" becomes "カーディナリティ：{0}" with a full-width colon and no space.
                // The slot stays at the end, so a filled value like "OneToMany" lands in the same
                // place as in English.
                messages.Add(
                    "Cardinality: {0}"
                    , "カーディナリティ：{0}"
                    );
                messages.Add(
                    "Child property value not specified"
                    , "子のプロパティ値が指定されていません。"
                    );
                // Fragment keys ending in ": " are followed by caller-supplied text. The Japanese
                // value here ends in a full stop with no colon, so the appended text follows the
                // sentence directly.
                messages.Add(
                    "Child qualifier is not allowed in aggregation over all rows: "
                    , "すべての行に関する集計では、子の修飾は許可されません。"
                    );
                messages.Add(
                    "Child table view: {0}"
                    , "子のテーブルビュー: {0}"
                    );
                messages.Add(
                    "Child table: {0}"
                    , "子テーブル: {0}"
                    );
                // The join name in {0} moves ahead of the property name in the Japanese value.
                // With "J1", the English ends "...for join J1" and the Japanese begins "連結J1に対する".
                messages.Add(
                    "ChildField property not specified for join {0}"
                    , "連結{0}に対するChildFieldプロパティが指定されていません。"
                    );
                messages.Add(
                    "ChildTableView property value not specified"
                    , "ChildTableViewプロパティの値が指定されていません。"
                    );
                messages.Add(
                    "Circular dependencies detected in calculation expressions."
                    , "計算式で循環依存性が検出されました。"
                    );
                messages.Add(
                    "Clear schema before import?"
                    , "インポート前にスキーマをクリアしますか？"
                    );
                messages.Add(
                    "Close"
                    , "閉じる"
                    );
                messages.Add(
                    "Close active window"
                    , "アクティブなウィンドウを閉じます。"
                    );
                messages.Add(
                    "Close all windows"
                    , "すべてのウィンドウを閉じます。"
                    );
                messages.Add(
                    "Collection"
                    , "コレクション"
                    );
                // Keys ending in "=" expect a type or assembly name to be appended. The value
                // keeps "CommandTypeName=" at its end so the appended name follows the same label.
                messages.Add(
                    "Command type not found in the data provider DLL. CommandTypeName="
                    , "データプロバイダDLLで、コマンドの型が見つかりません。CommandTypeName="
                    );
                messages.Add(
                    "Commit failed"
                    , "コミットに失敗しました。"
                    );
                // {0} is the error text of a failed update. The Japanese value shortens the
                // lead-in but keeps {0} at the end, after a full-width colon.
                messages.Add(
                    "Commiting changes (C1DataSet.Update) failed with the following error message: {0}"
                    , "変更のコミット(C1DataSet.Update)に失敗しました。エラー：{0}"
                    );
                messages.Add(
                    "Comparing objects from {0}..."
                    , "{0} からオブジェクトを比較します..."
                    );
                messages.Add(
                    "Comparing relations..."
                    , "リレーションを比較します..."
                    );
                messages.Add(
                    "Comparing tables..."
                    , "テーブルを比較します..."
                    );
                // Both slots are kept. Filled with 3 and 1, the English gives "Comparison
                // finished. Total 3 error(s), 1 warning(s)." and the Japanese gives
                // "比較を終了しました。合計3個のエラー、1個の警告".
                messages.Add(
                    "Comparison finished. Total {0} error(s), {1} warning(s)."
                    , "比較を終了しました。合計{0}個のエラー、{1}個の警告"
                    );
                messages.Add(
                    "VelteNor Data(tm) Schema Designer report"
                    , "VelteNor Data(tm) スキーマデザイナ レポート"
                    );
                messages.Add(
                    "VelteNor DataExpress"
                    , "DataExpress"
                    );
                messages.Add(
                    "VelteNor DataObjects for .NET"
                    , "PowerTools DataObjects for .NET"
                    );
                // This licensing key, like every messages key, matches only the exact English
                // sentence, product name and final period included.
                messages.Add(
                    "VelteNor DataObjects for .NET is not licensed for design-time use on this computer."
                    , "このコンピュータ上でのデザイン時の使用に対して、PowerTools DataObjects for .NETはライセンスされていません。"
                    );
                messages.Add(
                    "VelteNor DataObjects Schema Designer"
                    , "DataObjectsスキーマデザイナ"
                    );
                messages.Add(
                    "Composite Table"
                    , "複合テーブル"
                    );
                // This key and the next both end in ": " and differ only in the "or unrelated
                // TableView objects" part. They are two entries, so the caller's wording selects
                // which Japanese sentence comes back.
                messages.Add(
                    "Composite table diagram contains loops or unrelated TableView objects: "
                    , "複合テーブルダイアログが、ループまたはリレーションのないTableViewオブジェクトを含んでいます。"
                    );
                messages.Add(
                    "Composite table diagram contains loops: "
                    , "複合テーブルダイアログがループを含んでいます。"
                    );
                messages.Add(
                    "Composite Table Editor..."
                    , "複合テーブルエディタ..."
                    );
                messages.Add(
                    "Composite table in virtual access mode can include only DBTables all belonging to a single Connection."
                    , "仮想アクセスモードでの複合テーブルは、単一の接続に属するDBTablesのみを含むことができます。"
                    );
                messages.Add(
                    "Composite table with AllowMultipleConnections=False cannot have tables belonging to different connections."
                    , "AllowMultipleConnections=falseの複合テーブルは、異なる接続に属するテーブルを含んむことができません。"
                    );
                messages.Add(
                    "Composite table with AllowMultipleConnections=false has tables belonging to different connections."
                    , "AllowMultipleConnections=falseの複合テーブルが、異なる接続に属するテーブルを含んでいます。"
                    );
                messages.Add(
                    "Composite Tables"
                    , "複合テーブル"
                    );
                messages.Add(
                    "CompositeDefRelation"
                    , "CompositeDefRelation"
                    );
                messages.Add(
                    "CompositeDefView"
                    , "CompositeDefView"
                    );
                // The view name {0} stays at the front in both languages. The second sentence in
                // each value states the consequence, that the view cannot be used in a composite
                // table.
                messages.Add(
                    "CompositeDefView {0} is based on a table with empty PrimaryKey. It cannot be used in a composite table"
                    , "CompositeDefView {0} は、PrimaryKeyが空であるテーブルに基づいています。これを複合テーブルとして用いることはできません。"
                    );
                messages.Add(
                    "CompositeDefView {0} is based on an unbound or SQL-based table. It must have DataMode=Bound to be used in a composite table."
                    , "CompositeDefView {0} は、アンバウンドまたはSQベースのテーブルに基づいています。複合テーブル中で用いるには、DataMode=Boundでなければなりません。"
                    );
                // Two view names fill {0} and {1} in the same order in both languages. Filled with
                // "A" and "B", the Japanese names A first and B second, as the English does.
                messages.Add(
                    "CompositeDefView objects {0} and {1} with incoming 1-M relations are mutually unrelated"
                    , "1-Mリレーションとして結びついているCompositeDefViewの{0}オブジェクトと{1}オブジェクトの間に、相互リレーションがありません。"
                    );
                messages.Add(
                    "CompositeTable"
                    , "CompositeTable"
                    );
                messages.Add(
                    "CompositeTableField"
                    , "CompositeTableField"
                    );
                messages.Add(
                    "Conflicting cardinality in relations: "
                    , "リレーション中のカーディナリティの矛盾"
                    );
                messages.Add(
                    "Conflicting DeleteCascadeRule property value in relations: "
                    , "リレーション中のDeleteCascadeRuleプロパティの矛盾"
                    );
                messages.Add(
                    "Conflicting EnforceConstraints property value in relations: "
                    , "リレーション中のEnforceConstraintsプロパティの矛盾"
                    );
                messages.Add(
                    "Conflicting UpdateCascadeRule property value in relations: "
                    , "リレーション中のUpdateCascadeRuleプロパティの矛盾"
                    );
                messages.Add(
                    "Conflicting UpdateCascadeServer property value in relations: "
                    , "リレーション中のUpdateCascadeServerプロパティの矛盾"
                    );
                messages.Add(
                    "Connect to database"
                    , "データベースへ接続"
                    );
                messages.Add(
                    "Connecting to database is not supported for ConnectionType=Custom."
                    , "ConnectionType=Customに対して、データベースへの接続はサポートされません。"
                    );
                messages.Add(
                    "Connecting to the database..."
                    , "データベースへの接続..."
                    );
                messages.Add(
                    "Connection"
                    , "接続"
                    );
                // The single slot names the connection, and the rest of the value is a
                // confirmation question. The same pattern of "used in other schema objects"
                // prompts recurs for fields, relations and tables further down.
                messages.Add(
                    "Connection {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the connection?"
                    , "{0} 接続は、他のスキーマオブジェクトで使われています。いくつかのプロパティはヌルに設定され、いくつかのオブジェクトは削除されます。接続を削除してよろしいですか？"
                    );
                // {0} is the connection target and {1} the error message, in that order in both
                // languages, each after a full-width colon in the Japanese value.
                messages.Add(
                    "Connection error: Could not connect to {0}. Error message: {1}"
                    , "接続エラー：{0}に接続できません。エラーメッセージ：{1}"
                    );
                messages.Add(
                    "Connection name is not unique"
                    , "接続名がユニークではありません。"
                    );
                messages.Add(
                    "Connection String Builder (Data Link Properties dialog) already open."
                    , "接続文字列ビルダ（データリンクプロパティ ダイアログ）は、既に開かれています。"
                    );
                messages.Add(
                    "Connection string is not specified"
                    , "接続文字列が指定されていません。"
                    );
                messages.Add(
                    "Connection Successful"
                    , "接続に成功しました。"
                    );
                messages.Add(
                    "Connection type not found in the data provider DLL. ConnectionTypeName="
                    , "データプロバイダDLL中に接続の型が見つかりません。ConnectionTypeName="
                    );
                messages.Add(
                    "Connection type:"
                    , "接続タイプ:"
                    );
                messages.Add(
                    "Connection: {0}"
                    , "接続名：{0}"
                    );
                messages.Add(
                    "Connections"
                    , "接続"
                    );
                // The asterisk in "new *Connection(null)" is literal text kept in both key and
                // value; it is not a wildcard for the Hashtable.
                messages.Add(
                    "Connections added to DynamicConnections must be created with Connection.Clone or new *Connection(null)."
                    , "DynamicConnectionsに追加される接続は、Connection.Cloneまたはnew *Connection(null)を用いて生成されねばなりません。"
                    );
                messages.Add(
                    "Connects to a database"
                    , "データベースへの接続"
                    );
                messages.Add(
                    "Constraints"
                    , "制約"
                    );
                messages.Add(
                    "Conversion Wizard..."
                    , "変換ウィザード..."
                    );
                messages.Add(
                    "Copies the selection to the clipboard"
                    , "選択した内容をクリップボードにコピーします。"
                    );
                messages.Add(
                    "Could not add join. Check that table names are specified for this node and its parent."
                    , "結合を追加できません。このノードと親に対するテーブル名が指定されていることをチェックしてください。"
                    );
                messages.Add(
                    "Could not connect to the database to retrieve tables and fields. Error: {0}"
                    , "テーブルとフィールドを取得するためにデータベースに接続できません。エラー： {0}"
                    );
                messages.Add(
                    "Could not find information about help file in registry. Check that C1DataObjects is correctly installed."
                    , "レジストリ内にヘルプファイルの情報が見つかりません。C1DataObjectsが正しくインストールされているかどうかチェックしてください。"
                    );
                messages.Add(
                    "Could not open database connection. Make sure that .NET data provider and calling assemblies use the same System.Data assembly version."
                    , "データベースとの接続を開くことができません。.NETデータプロバイダとそれを呼び出しているアセンブリが、同じバージョンのSystem.Dataアセンブリを使用してることを確認してください。"
                    );
                // {0} and {1} stay adjacent with a space between them in the value. With "table"
                // and "Orders", the Japanese begins "table Ordersの名前を変更できません".
                messages.Add(
                    "Could not rename {0} {1}. Make sure the new name is unique."
                    , "{0} {1}の名前を変更できません。新しい名前がユニークであるかどうか確認してください。"
                    );
                messages.Add(
                    "Could not rename table field {0}. Make sure the new name is unique."
                    , "テーブルフィールド、{0}の名前を変更できません。新しい名前がユニークであるかどうか確認してください。"
                    );
                messages.Add(
                    "Could not retrieve fields. Check Connection, DbTableName and SelectCommandText properties."
                    , "フィールドを取得できません。接続、DbTableNameプロパティおよびSelectCommandTextプロパティを確認してください。"
                    );
                messages.Add(
                    "Could not retrieve fields. Connection property not specified."
                    , "フィールドを取得できません。Connectionプロパティが指定されていません。"
                    );
                messages.Add(
                    "Could not retrieve fields. DbTableName property not specified."
                    , "フィールドを取得できません。DbTableNameプロパティが指定されていません。"
                    );
                messages.Add(
                    "Could not retrieve fields. Make sure that ConnectionString or ConnectionComponent is specified."
                    , "フィールドを取得できません。ConnectionStringまたはConnectionComponentが指定されているかどうか、確認してください。"
                    );
                messages.Add(
                    "Could not retrieve fields. SelectCommandText property not specified."
                    , "フィールドを取得できません。SelectCommandTextプロパティが指定されていません。"
                    );
                // The "\r\n" escape ends both key and value, so the line break survives
                // translation. A caller appending error details after this text gets them on a new
                // line in either language.
                messages.Add(
                    "Could not start Schema Designer. Error: \r\n"
                    , "スキーマデザイナを開始することができません。エラー：\r\n"
                    );
                messages.Add(
                    "Create Business Logic Components"
                    , "ビジネスロジックコンポーネントを生成。"
                    );
                messages.Add(
                    "Create DataAdapter"
                    , "DataAdapterを生成"
                    );
                messages.Add(
                    "Creating temporary schema..."
                    , "一時的なスキーマを作成中..."
                    );
                messages.Add(
                    "Cuts the selection and moves it to the clipboard"
                    , "選択した内容を切り取り、クリップボードに移動します。"
                    );
                messages.Add(
                    "Data adapter type not found for connection type "
                    , "接続の型に対するデータアダプタの型が見つかりません。"
                    );
                messages.Add(
                    "Data Link dialog is not supported for ConnectionType=Custom. Type ConnectionString manually."
                    , "ConnectionType=Customの場合、データリンク ダイアログはサポートされていません。ConnectionStringを手動で入力してください。"
                    );
                messages.Add(
                    "Data Link Properties dialog already running."
                    , "Data Linkのプロパティ ダイアログは、すでに実行しています。"
                    );
                messages.Add(
                    "Data provider DLL name (CustomProviderInfo.AssemblyName) not specified"
                    , "データプロバイダのDLL名(CustomProviderInfo.AssemblyName)が指定されていません。"
                    );
                messages.Add(
                    "Data provider DLL not found. AssemblyName="
                    , "データプロバイダDLLが見つかりません。AssemblyName="
                    );
                messages.Add(
                    "DataAdapter for this table already exists. Do you want to create a new one?"
                    , "このテーブルに対するDataAdapterは既に存在します。新規に作成しますか？"
                    );
                messages.Add(
                    "Database connection error. Check connection string, user name and password."
                    , "データベース接続エラーです。接続文字列、ユーザー名およびパスワードを確認してください。"
                    );
                messages.Add(
                    "Database contains no tables for this user."
                    , "データベースには、このユーザーに対するテーブルが存在しません。"
                    );
                messages.Add(
                    "Database structure import is not supported for ConnectionType=Custom."
                    , "ConnectionType=Customの場合、データベース構造のインポートはサポートされません。"
                    );
                messages.Add(
                    "Database table name is not specified for table {0}."
                    , "{0}テーブルに対するデータベーステーブル名が指定されていません。"
                    );
                messages.Add(
                    "Database Tables"
                    , "データベースのテーブル"
                    );
                messages.Add(
                    "DataField does not belong to the same C1DataTable."
                    , "DataFieldが同じC1DataTableに属していません。"
                    );
                messages.Add(
                    "DataSet"
                    , "データセット"
                    );
                messages.Add(
                    "DataSet name is not specified"
                    , "データセット名が指定されていません。"
                    );
                messages.Add(
                    "DataSet name is not unique"
                    , "データセット名がユニークではありません。"
                    );
                messages.Add(
                    "DataSet: {0}"
                    , "データセット：{0}"
                    );
                messages.Add(
                    "DataSets"
                    , "データセット"
                    );
                messages.Add(
                    "DB Table"
                    , "DBテーブル"
                    );
                messages.Add(
                    "DB Tables"
                    , "データベーステーブル"
                    );
                messages.Add(
                    "DbTable property is empty in table "
                    , "テーブル内のDbTableプロパティの値が空値です。"
                    );
                messages.Add(
                    "Deletes the selected items"
                    , "選択したアイテムを削除します。"
                    );
                messages.Add(
                    "Deleting rows"
                    , "行の削除"
                    );
                messages.Add(
                    "Deleting rows not allowed for a composite table containing a single simple table more than once"
                    , "単一の単純テーブルを含む複合テーブルでは、複数回の行削除は許可されません。"
                    );
                messages.Add(
                    "Design"
                    , "デザイン"
                    );
                // Single quotes around the checkbox label in the key become corner brackets 「」 in
                // the value. The key still has to contain the single quotes exactly for the lookup
                // to succeed.
                messages.Add(
                    "Do you really want to clear all existing schema objects before import? Press OK to continue or press Cancel and uncheck the 'Clear existing schema' checkbox to add new tables and relations to the existing schema."
                    , "インポート前に既存のスキーマオブジェクトをすべてクリアしてもよろしいですか？続ける場合はOKをクリックしてください。既存のスキーマに新規テーブルとリレーションを追加する場合には、キャンセルをクリックして「既存スキーマをクリアする」チェックボックスのチェックをOFFにしてください。"
                    );
                // "Do you want to delete {0} objects(s)?" and "Do you want to delete {0} {1}?" are
                // separate keys with one and two slots. The two-slot value keeps {0} {1} together
                // ahead of the question.
                messages.Add(
                    "Do you want to delete {0} objects(s)?"
                    , "{0}オブジェクトを削除してもよろしいですか？"
                    );
                messages.Add(
                    "Do you want to delete {0} {1}?"
                    , "{0} {1}を削除してもよろしいですか？"
                    );
                messages.Add(
                    "Do you want to retrieve fields for all Express Tables connected to this express connection?"
                    , "この Express コネクションに接続しているすべての Express テーブルからフィールドを取得しますか？"
                    );
                messages.Add(
                    "Do you want to retrieve fields for all Express Tables connected to this express table?"
                    , "この Express コネクションに接続しているすべての Express テーブルからフィールドを取得しますか？"
                    );
                messages.Add(
                    "Do you want to retrieve fields? All existing fields will be deleted."
                    , "フィールドを取得しますか？既存フィールドはすべて削除されます。"
                    );
                messages.Add(
                    "Do you want to save changes to {0}?"
                    , "{0}への変更を保存しますか？"
                    );
                messages.Add(
                    "Edit Fields..."
                    , "フィールドの編集..."
                    );
                messages.Add(
                    "Edit join"
                    , "連結の編集"
                    );
                messages.Add(
                    "Edit Relations..."
                    , "リレーションの編集"
                    );
                messages.Add(
                    "Empty"
                    , "空値"
                    );
                messages.Add(
                    "Empty expression."
                    , "空の式"
                    );
                // "Empty expression." and "Empty expression: {0}" are different keys, one without
                // a slot and one with. The caller picks the form that matches the arguments it
                // has.
                messages.Add(
                    "Empty expression: {0}"
                    , "空の式：{0}"
                    );
                messages.Add(
                    "Error"
                    , "エラー"
                    );
                messages.Add(
                    "Error loading schema from file. Additional information: {0}"
                    , "ファイルからのスキーマのロードエラー。追加情報：{0}"
                    );
                messages.Add(
                    "Error saving schema to file. Additional information: {0}"
                    , "ファイルへのスキーマ保存エラー：追加情報：{0}"
                    );
                messages.Add(
                    "Error when commiting the row to the database"
                    , "データベースへ行をコミットする際のエラー"
                    );
                messages.Add(
                    "Error. Schema was not saved in the component."
                    , "エラー。スキーマはコンポーネントに保存されませんでした。"
                    );
                messages.Add(
                    "Error: {0}"
                    , "エラー：{0}"
                    );
                // The four "Error:" keys that follow schema comparison start with the English
                // "Error:" and map it to a full-width "エラー：". Their slots keep their order; the
                // second has {0} for the schema table and {1} for the database table in single
                // quotes.
                messages.Add(
                    "Error: Bound schema field {0} has incorrect DbFieldName property (does not exist in the database)."
                    , "エラー：連結スキーマのフィールド{0}に、不正なDbFieldNameプロパティが含まれています（データベース内には存在しません）。 "
                    );
                messages.Add(
                    "Error: Bound schema table {0} has no corresponding database table '{1}'."
                    , "エラー：結合スキーマのテーブルド{0}に、対応するデータベーステーブル'{1}'が含まれていません。"
                    );
                messages.Add(
                    "Error: Could not retrieve fields for SQL-based table {0}. Error message: {1}"
                    , "エラー：SQLベースのテーブル{0}に対してフィールドを取得できません。エラーメッセージ：{1}"
                    );
                messages.Add(
                    "Error: Schema relation Cardinality is inconsistent with database relationship cardinality (set to RelationCardinalityEnum.OneToMany)."
                    , "エラー：スキーマのリレーションのカーディナリティと、データベースのリレーションのカーディナリティとが矛盾しています（RelationCardinalityEnum.OneToManyへの設定）。 "
                    );
                messages.Add(
                    "Error: SQL-based schema field {0} has incorrect DbFieldName property."
                    , "エラー：SQLベースのスキーマのフィールド{0}で、DbFieldNameプロパティが不正です。"
                    );
                messages.Add(
                    "Errors occurred"
                    , "エラーが発生しました。"
                    );
                messages.Add(
                    "Existing schema connection"
                    , "既存スキーマの接続です。"
                    );
                messages.Add(
                    "Existing Table fields will be deleted. Continue?"
                    , "既存テーブルのフィールドが削除されます。処理を続けますか？"
                    );
                messages.Add(
                    "Existing TableView fields will be deleted. Continue?"
                    , "既存のTableViewフィールドが削除されます。処理を続けますか？"
                    );
                messages.Add(
                    "Exit schema designer"
                    , "既存のスキーマデザイナ"
                    );
                messages.Add(
                    "Failed to connect to the database."
                    , "データベースへの接続に失敗しました。"
                    );
                messages.Add(
                    "Failed to connect to the database. TableView: "
                    , "データベースへの接続に失敗しました。TableView："
                    );
                // Another fragment key ending in ": ". The Japanese value ends in a full stop, so
                // table names appended by the caller follow the full sentence.
                messages.Add(
                    "Failed to enable constraints. One or more rows contain values violating non-null, unique, or foreign-key constraints in table(s): "
                    , "制約を有効にすることに失敗しました。1行以上の行が空値を持たない、またはユニークである、またはテーブル中の隣接キーであるという制約を破る値を含んでいます。"
                    );
                messages.Add(
                    "Fetching data (Fill)"
                    , "データの取り込み(Fill)"
                    );
                messages.Add(
                    "Fetching data..."
                    , "データの取得中..."
                    );
                messages.Add(
                    "Field"
                    , "フィールド"
                    );
                // The single quotes around {0} are kept in the value, and the English word "Field"
                // also stays at its start, so a filled name reads the same way in both.
                messages.Add(
                    "Field '{0}' cannot be null or empty."
                    , "Field '{0}' は、ヌルまたは空値となることはできません。"
                    );
                messages.Add(
                    "Field {0} is used in one or more relations. Some properties will be set to null and some objects will be removed. Do you want to delete the field?"
                    , "{0}フィールドがひとつ以上のリレーションで使われています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。フィールドを削除してよろしいですか？"
                    );
                // "Fields" and "Fields..." are separate keys because the whole string is compared.
                // Here both map to the same Japanese word; in DiagramEntityCtrl, "Fields..." keeps
                // its ellipsis.
                messages.Add(
                    "Fields"
                    , "フィールド"
                    );
                messages.Add(
                    "Fields..."
                    , "フィールド"
                    );
                // This message names the virtual-mode rule that FillSort must define a unique key.
                // Its advice to append the primary key to FillSort is kept as the third sentence
                // of the value.
                messages.Add(
                    "FillSort does not define a unique key. It must be unique in virtual access mode. Add primary key to the end of FillSort to ensure uniqueness."
                    , "FillSortはユニークなキーを定義しません。仮想アクセスモードではユニークでなければなりません。ユニーク性を保証するため、FillSortの最後に主キーを加えてください。"
                    );
                messages.Add(
                    "Finds differences between schema and database structure that can result from changing the database and other reasons."
                    , "データベースの変更や他の理由から生じる、スキーマとデータベース構造との違いを検出します。"
                    );
                messages.Add(
                    "Finish"
                    , "完了"
                    );
                messages.Add(
                    "For a composite table view, each element of tableRows must be an array of rows of constituent simple tables."
                    , "複合テーブルビューに対するtableRowsの各要素は、構成する単純テーブルの行の配列でなければなりません。"
                    );
                messages.Add(
                    "For information about our other fine products, please visit:"
                    , "日本語版開発：pelvidor株式会社"
                    );
                messages.Add(
                    "Help topics"
                    , "ヘルプのトピック"
                    );
                messages.Add(
                    "IDbTransaction.Connection is not equal to Connection.DbConnection."
                    , "IDbTransaction.Connectionは、Connection.DbConnectionとは等価ではあリません。"
                    );
                messages.Add(
                    "IdentityColumnLastValueSelect property"
                    , "IdentityColumnLastValueSelect プロパティ"
                    );
                messages.Add(
                    "Imports database objects (tables, fields, relations) existing in the database and absent in the schema."
                    , "データベースに存在し、スキーマ中には存在しないデータベースのオブジェクト（テーブル、フィールド、リレーション）をインポートします。"
                    );
                messages.Add(
                    "Imports database structure"
                    , "データベース構造をインポートします。"
                    );
                messages.Add(
                    "Incorrect joins in composite table: "
                    , "複合テーブル内の結合が不正です。"
                    );
                // The keys beginning "Indicates that" read like descriptions of flag values but
                // live in messages, not descriptions. They are therefore found by their full
                // English sentence rather than by a Type.Member key.
                messages.Add(
                    "Indicates that a second ListChangedType.ItemAdded notification is sent when an added row exits 'new' state (on EndAddNew)."
                    , "追加された行が「新規」の状態にあるとき(on EndAddNew)、2番目のListChangedType.ItemAdded通知が送られることを示します。"
                    );
                messages.Add(
                    "Indicates that all flags are set."
                    , "すべてのフラグが設定されたことを示します。"
                    );
                messages.Add(
                    "Indicates that each data set has its own namespace."
                    , "各データセットが、独自の名前空間を持つことを示します。"
                    );
                messages.Add(
                    "Indicates that no flags are set (default), the method of sending notifications is optimized, but may not work with some non-C1 bound controls, because it's not ADO.NET-compatible."
                    , "フラグは設定されておらず（デフォルト）、通知送付のメソッドも最適化されているが、ADO.NETと互換性がないため、C1社製以外の結合コントロールでは動作しない可能性があることを示します。"
                    );
                messages.Add(
                    "Indicates that no flags are set."
                    , "フラグが設定されていないことを示します。"
                    );
                messages.Add(
                    "Indicates that notifications are not sent while in edit mode."
                    , "編集モードの間は、通知は送られないことを示します。"
                    );
                messages.Add(
                    "Indicates that notifications are sent on exiting edit mode, in EndEdit."
                    , "EndEditで編集モードが終了したときに、通知が送られることを示します。"
                    );
                messages.Add(
                    "Indicates that static fields for field, table, table view and relation names are to be generated."
                    , "フィールド、テーブル、テーブルビュー、リレーションの名前に対する静的なフィールドが生成されることを示します。"
                    );
                messages.Add(
                    "Indicates that the method of sending notifications is ADO.NET-compatible."
                    , "通知送付のメソッドは、ADO.NET互換であることを示します。"
                    );
                messages.Add(
                    "Information"
                    , "情報"
                    );
                messages.Add(
                    "Inserts the clipboard contents"
                    , "クリップボード上のコンテンツを挿入します。"
                    );
                // The parenthesised remark in the key is translated inside the value too. As with
                // every key here, the parentheses must appear exactly for the lookup to hit.
                messages.Add(
                    "Internal error (normally, you should not see this message): No underlying relation for one or more view relations."
                    , "内部エラー（通常、このメッセージは表示されません）：ひとつ以上のビューのリレーションに対して基礎となるリレーションがありません。"
                    );
                messages.Add(
                    "Invalid Constraint condition"
                    , "制約条件が不正です。"
                    );
                messages.Add(
                    "Invalid Constraint expression"
                    , "制約式が不正です。"
                    );
                messages.Add(
                    "Invalid database table name"
                    , "データベーステーブル名が不正です。"
                    );
                messages.Add(
                    "Invalid field in join condition: "
                    , "結合条件内のフィールドが不正です。"
                    );
                messages.Add(
                    "Invalid join condition for table {0}."
                    , "{0}テーブルに対する結合条件が不正です。"
                    );
                messages.Add(
                    "Invalid parent or child fields in a join condition in the relation: "
                    , "リレーション内の結合条件で、親または子のフィールドが不正です。"
                    );
                messages.Add(
                    "Invalid Parent or Child in the relation: "
                    , "リレーション内の親または子が不正です。"
                    );
                messages.Add(
                    "Invalid parent row"
                    , "親の行が不正です。"
                    );
                // These three keys cover rows supplied by the GetChildRows, GetRows and
                // GetParentRow events. Their follow-up keys, which explain that the row does not
                // belong to the expected table view, appear further down.
                messages.Add(
                    "Invalid row object added to row list in GetChildRows event."
                    , "GetChildRowsイベントにおいて、行リストへ追加された行オブジェクトが不正です。"
                    );
                messages.Add(
                    "Invalid row object added to row list in GetRows event."
                    , "GetRowsイベントにおいて、行リストへ追加された行オブジェクトが不正です。"
                    );
                messages.Add(
                    "Invalid row object returned from GetParentRow event."
                    , " GetParentRowイベントから返された行オブジェクトが不正です。"
                    );
                messages.Add(
                    "Invalid row type. Must be a descendant of the C1DataRow class."
                    , "行のタイプが不正です。C1DataRow クラスを継承していなければなりません。"
                    );
                // From here several keys end in ": " and take an appended name or expression.
                // Their Japanese values end in a full stop, so the appended text follows the full
                // sentence.
                messages.Add(
                    "Invalid sort fields in virtual access mode."
                    , "仮想アクセスモードにおけるソートフィールドが不正です。"
                    );
                messages.Add(
                    "Invalid variable in Sort: "
                    , "Sort内の変数が不正です。"
                    );
                messages.Add(
                    "Invalid variable: "
                    , "変数が不正です。"
                    );
                messages.Add(
                    "Invalid view relation in composite table: "
                    , "複合テーブル内のビューのリレーションが不正です。"
                    );
                messages.Add(
                    "Invalid view relation: "
                    , "ビューのリレーションが不正です。"
                    );
                messages.Add(
                    "Join Conditions"
                    , "結合条件"
                    );
                messages.Add(
                    "Joins spanning multiple database connections are allowed only for the first table of each connection."
                    , "複数のデータベースをスパンする連結は、各接続の最初のテーブルに対してのみ許可されます。"
                    );
                messages.Add(
                    "MemoryResident table view must be ReadOnly and can contain only ReadOnly tables."
                    , "MemoryResidentテーブルビューは読取専用でなければならず、読取専用テーブルのみを含むことができます。"
                    );
                messages.Add(
                    "Modified"
                    , "修正済み"
                    );
                messages.Add(
                    "Modifying data"
                    , "データを修正します。"
                    );
                messages.Add(
                    "Name not specified"
                    , "名前が指定されていません。"
                    );
                // The "Name property is not specified" and "Name property is not unique" keys come
                // in families. The four "not unique" keys each keep {0} and move it before the
                // property name in Japanese.
                messages.Add(
                    "Name property is not specified for one or more CompositeDefRelation objects"
                    , "ひとつ以上のCompositeDefRelationオブジェクトに対し、Nameプロパティが指定されていません。"
                    );
                messages.Add(
                    "Name property is not specified for one or more TableView objects in this DataSet"
                    , "このデータセット内のひとつ以上のTableViewオブジェクトに対し、Nameプロパティが指定されていません。"
                    );
                messages.Add(
                    "Name property is not specified for one or more TableViews in this DataSet"
                    , "このデータセット内のひとつ以上のTableViewsに対し、Nameプロパティが指定されていません。"
                    );
                messages.Add(
                    "Name property is not specified for one or more ViewRelation objects in this DataSet"
                    , "このデータセット内のひとつ以上のViewRelationオブジェクトに対し、Nameプロパティが指定されていません。"
                    );
                messages.Add(
                    "Name property is not unique for CompositeDef {0}"
                    , "CompositeDef {0}に対するNameプロパティがユニークではありません。"
                    );
                messages.Add(
                    "Name property is not unique for CompositeDefRelation {0}"
                    , "CompositeDefRelation {0}に対するNameプロパティがユニークではありません。"
                    );
                messages.Add(
                    "Name property is not unique for TableView {0}"
                    , "TableView {0}に対するNameプロパティがユニークではありません。"
                    );
                messages.Add(
                    "Name property is not unique for ViewRelation {0}"
                    , "ViewRelation {0}に対するNameプロパティがユニークではありません。"
                    );
                messages.Add(
                    "Next >"
                    , "次へ >"
                    );
                messages.Add(
                    "No changes to commit."
                    , "コミットすべき変更がなされていません。"
                    );
                messages.Add(
                    "No connection string specified"
                    , "接続文字列が指定されていません。"
                    );
                messages.Add(
                    "No fields"
                    , "フィールドがありません。"
                    );
                messages.Add(
                    "No join condition in relation: "
                    , "リレーション中の結合条件がありません。"
                    );
                messages.Add(
                    "No join conditions specified"
                    , "結合条件が指定されていません。"
                    );
                messages.Add(
                    "No object specified"
                    , "オブジェクトが指定されていません。"
                    );
                messages.Add(
                    "No selected tables to import. Please select tables you want to import to schema."
                    , "インポートするテーブルが選択されていません。スキーマにインポートするテーブルを選択してください。"
                    );
                messages.Add(
                    "No TableView objects in CompositeTable: "
                    , "CompositeTable中にTableViewオブジェクトがありません："
                    );
                messages.Add(
                    "No TableViews specified"
                    , "TableViewsが指定されていません。"
                    );
                messages.Add(
                    "Not all CompositeDefView objects in the composite table are properly connected by relations (connectivity conditions are not satisfied)"
                    , "複合テーブル中のCompositeDefViewオブジェクトのいくつかが、リレーションによって正しく接続されていません（接続条件が満足されていません）。"
                    );
                // This fragment ends in ": ", and its value ends in a full-width colon, so the
                // appended TableView name follows a colon in both languages.
                messages.Add(
                    "Not all table primary key fields included in TableView: "
                    , "TableView中に、テーブルの主キーフィールドのすべては含まれていません："
                    );
                messages.Add(
                    "not connected"
                    , "接続していません"
                    );
                messages.Add(
                    "Not specified"
                    , "指定されていません"
                    );
                messages.Add(
                    "Object has no fields."
                    , "オブジェクトにフィールドがありません。"
                    );
                messages.Add(
                    "Objects of a C1DataSet-derived class cannot be serialized. Only C1DataSet is serializable."
                    , "C1DataSetからの派生クラスのオブジェクトは、シリアル化できません。C1DataSetのみがシリアル化可能です。"
                    );
                messages.Add(
                    "One of the TableView objects in a composite table diagram has multiple parents: "
                    , "複合テーブルダイアログのTableViewオブジェクトのひとつが、複数の親を持っています。"
                    );
                messages.Add(
                    "One or more existing table fields are used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to proceed?"
                    , "ひとつ以上の既存テーブルのフィールドが、他のスキーマオブジェクトで使われています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。処理を続けますか？"
                    );
                // "Update()" and "GetChanges()" keep their parentheses in the value. This is the
                // error counterpart of the C1DataSet.GetChanges description above.
                messages.Add(
                    "Only Update() without parameters can be called for a data set obtained from GetChanges()."
                    , "GetChanges()から得られたデータセットに対しては、パラメータなしでUpdate()を呼び出すことのみが可能です。"
                    );
                messages.Add(
                    "Open recently edited schema"
                    , "最近編集したスキーマを開きます。"
                    );
                messages.Add(
                    "Operation aborted."
                    , "操作が異常終了しました。"
                    );
                messages.Add(
                    "Operation is not allowed when a transaction is in progress."
                    , "トランザクションの進行中は、操作を行うことはできません。"
                    );
                messages.Add(
                    "Operation is not allowed when the object is closed or cannot be activated due to incorrect property settings."
                    , "オブジェクトがクローズされたか、不正なプロパティの設定でアクティブ化できないときには、操作を行うことはできません。"
                    );
                messages.Add(
                    "Output"
                    , "出力"
                    );
                messages.Add(
                    "Parameter data set in Merge can contain only simple table rows. Table views and composite tables must be empty."
                    , "マージ中のパラメータ データセットは、単純テーブルの行のみを含むことができます。テーブルビューと複合テーブルは、空でなければなりません。"
                    );
                messages.Add(
                    "Parameter type not found in the data provider DLL. ParameterTypeName="
                    , "データプロバイダDLL内で、パラメータの型が見つかりません。ParameterTypeName="
                    );
                messages.Add(
                    "Parent and child of a relation belong to different schemas"
                    , "リレーションの親と子が異なるスキーマに属しています。"
                    );
                messages.Add(
                    "Parent property value not specified"
                    , "親のプロパティ値が指定されていません。"
                    );
                messages.Add(
                    "Parent table view: {0}"
                    , "親テーブルのビュー：{0}"
                    );
                messages.Add(
                    "Parent table: {0}"
                    , "親テーブル：{0}"
                    );
                // "ParentField and ChildField types are not equal" and "ParentField property not
                // specified" each take the join name as {0}. The Japanese values move {0} to the
                // start of the sentence.
                messages.Add(
                    "ParentField and ChildField types are not equal in join {0}."
                    , "{0}結合内で、ParentFieldの型およびChildFieldの型が等しくありません。"
                    );
                messages.Add(
                    "ParentField property not specified for join {0}"
                    , "{0}結合内で、ParentFieldプロパティが指定されていません。"
                    );
                messages.Add(
                    "ParentTableView property value not specified"
                    , "ParentTableViewプロパティ値が指定されていません。"
                    );
                messages.Add(
                    "Please select a C1DataExpress component to import from."
                    , "インポート元の C1DataExpress コンポーネントを選択してください。"
                    );
                messages.Add(
                    "Please select a schema connection."
                    , "スキーマの接続を選択してください。"
                    );
                messages.Add(
                    "Please select a table from the list."
                    , "リストからテーブルを選択してください。"
                    );
                messages.Add(
                    "Please select an ADO.NET DataSet component to import from."
                    , "インポート元の ADO.NET DataSet コンポーネントを選択してください。"
                    );
                messages.Add(
                    "Please select an ADO.NET schema (.XSD) file to import from."
                    , "インポート元の ADO.NET スキーマ (.XSD) ファイルを選択してください。"
                    );
                messages.Add(
                    "Please select at least one table in the new dataset."
                    , "新規データセット内から少なくともひとつのテーブルを選択してください。"
                    );
                messages.Add(
                    "Please select connection object."
                    , "接続オブジェクトを選択してください。"
                    );
                messages.Add(
                    "Please specify Connection."
                    , "接続を指定してください。"
                    );
                // Both keys take a relation name as {0} and ask the user to supply joins, or
                // parent and child tables. The values keep {0} before the word for relation.
                messages.Add(
                    "Please specify joins for relation {0}."
                    , "{0}リレーションに対する結合を指定してください。"
                    );
                messages.Add(
                    "Please specify Parent and Child tables for relation {0}."
                    , "{0}リレーションに対して、親テーブルおよび子テーブルを指定してください。"
                    );
                messages.Add(
                    "Please specify path to the DataObjects DLL."
                    , "DataObjects DLLへのパスを指定してください。"
                    );
                messages.Add(
                    "Press Close, correct the problem and try again"
                    , "「閉じる」をクリックし、問題箇所を修正してから再度実行してください。"
                    );
                messages.Add(
                    "Press Finish to add selected tables and fields to the schema. Press Cancel to exit."
                    , "選択したテーブルとフィールドをスキーマに追加するには、「完了」をクリックしてください。終了するには「キャンセル」をクリックしてください。"
                    );
                messages.Add(
                    "Press Next if you have selected all necessary tables and fields. Press Cancel to exit."
                    , "必要なテーブルとフィールドをすべて選択したら、「次へ」をクリックしてください。終了するには「キャンセル」をクリックしてください。"
                    );
                messages.Add(
                    "Press Next when you have selected all necessary tables and fields. Press Cancel to exit."
                    , "必要なすべてのテーブルとフィールドを選択したら「次へ」を、キャンセルする場合には「キャンセル」をクリックしてください。"
                    );
                messages.Add(
                    "Preview data"
                    , "データのプレビュー"
                    );
                messages.Add(
                    "Primary key not defined or invalid in virtual access mode."
                    , "仮想アクセスモードにおいて、主キーが定義されていないか不正です。"
                    );
                messages.Add(
                    "Primary key not defined or invalid. Modifiable tables and table views must have primary keys."
                    , "主キーが定義されていないか不正です。修正可能なテーブルとテーブルビューには、主キーがなければなりません。"
                    );
                messages.Add(
                    "Read schema from a file"
                    , "ファイルからスキーマを読み込みます。"
                    );
                messages.Add(
                    "RejectChanges for individual tables used with 1-M relation in a composite table is not allowed. Use C1DataSet.RejectChanges() to reject changes in the whole data set."
                    , "複合テーブル内の1-Mリレーションを持つ個々のテーブルに対して、RejectChangesは許可されません。変更を拒否するには、データセット全体に対するC1DataSet.RejectChanges()を用いてください。"
                    );
                messages.Add(
                    "RejectChanges is allowed only for data tables representing simple schema tables."
                    , "RejectChangesは、単純なスキーマテーブルを表すデータテーブルに対してのみ許可されます。"
                    );
                messages.Add(
                    "Relation"
                    , "リレーション"
                    );
                messages.Add(
                    "Relation {0} (Schema relation name: {1}): OK."
                    , "{0}リレーション（スキーマのリレーション名：{1}）：OK"
                    );
                // {0} is the relation name. The rule it carries is that a 1-M relation in a
                // composite table with editable parent fields needs EnforceConstraints=True and
                // UpdateCascadeRule=Cascade, both quoted unchanged.
                messages.Add(
                    "Relation {0} has field(s) on the parent side with ReadOnly=False. In order to be used as a 1-M relation in a composite table, it must have EnforceConstraints=True and UpdateCascadeRule=Cascade."
                    , "ReadOnly=Falseのとき、{0}リレーションは親側にフィールドを持ちます。複合テーブルの1-Mリレーションとして使用するには、EnforceConstraints=True、かつ UpdateCascadeRule=Cascadeでなければなりません。"
                    );
                messages.Add(
                    "Relation {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the relation?"
                    , "{0}リレーションは、他のスキーマオブジェクト内で使われています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。リレーションを削除しますか？"
                    );
                // Here {1} comes before {0} in the English key, and the value keeps that order.
                // Filled with "R_schema" and "R_view", both read "R_view" first, then "R_schema"
                // as the schema relation name.
                messages.Add(
                    "Relation {1} (Schema relation name: {0}) errors/warnings"
                    , "{1}リレーション（スキーマのリレーション名：{0}）のエラー／警告"
                    );
                messages.Add(
                    "Relation does not support GetParentRow: "
                    , "リレーションはGetParentRowをサポートしません："
                    );
                // {0} names the other relation that has the same parent and child fields. The
                // value keeps the slot ahead of the word for relation.
                messages.Add(
                    "Relation has the same parent/child fields as relation {0}. Remove one of the duplicate relations from the schema."
                    , "リレーションが、{0}リレーションと同じ親／子を持ちます。スキーマから重複しているリレーションのひとつを削除します。"
                    );
                messages.Add(
                    "Relation name is not unique"
                    , "リレーション名がユニークではありません。"
                    );
                messages.Add(
                    "Relation name not specified"
                    , "リレーション名が指定されていません。"
                    );
                // Both keys take an object name as {0}. In the Japanese values, {0} appears
                // immediately before the type name CompositeDefRelation or ViewRelation.
                messages.Add(
                    "Relation property not specified for the following CompositeDefRelation: {0}"
                    , "次の{0}CompositeDefRelationに対して、Relationプロパティが指定されていません。"
                    );
                messages.Add(
                    "Relation: {0}"
                    , "リレーション：{0}"
                    );
                messages.Add(
                    "RelationDef property not specified for the following ViewRelation: {0}"
                    , "次の{0}ViewRelationに対して、RelationDefプロパティが指定されていません。"
                    );
                messages.Add(
                    "Relations"
                    , "リレーション"
                    );
                messages.Add(
                    "Remove"
                    , "削除"
                    );
                messages.Add(
                    "Removes all schema objects"
                    , "すべてのスキーマオブジェクトを削除します。"
                    );
                // "Retrieve fields" and "Retrieve Fields" differ only in case, so the default
                // case-sensitive comparison keeps them as two keys. Both map to the same Japanese
                // value.
                messages.Add(
                    "Retrieve all fields"
                    , "すべてのフィールドを取得"
                    );
                messages.Add(
                    "Retrieve fields"
                    , "フィールドを取得"
                    );
                messages.Add(
                    "Retrieve Fields"
                    , "フィールドを取得"
                    );
                messages.Add(
                    "Row added to row list in GetChildRows event does not belong to the child table view."
                    , "GetChildRowsイベント内で行リストに追加した行は、子テーブルビューには属しません。"
                    );
                messages.Add(
                    "Row added to row list in GetRows event does not belong to the table view on which C1DataView is based."
                    , "GetRowsイベント内で行リストに追加した行は、C1DataViewをベースとするテーブルビューには属しません。"
                    );
                messages.Add(
                    "Row returned from GetParentRow event does not belong to the parent table view."
                    , "GetParentRowイベントから返される行は、親のテーブルビューには属しません。"
                    );
                // The three RowStateFilter keys state rules about ModifiedOriginal: only for a
                // SimpleTable, not together with ModifiedCurrent, and not for a child view. The
                // enum names stay in Latin script.
                messages.Add(
                    "RowStateFilter can show ModifiedOriginal only for a SimpleTable."
                    , "RowStateFilterは、SimpleTableに対してのみModifiedOriginalを表示できます。"
                    );
                messages.Add(
                    "RowStateFilter can't show ModifiedOriginal and ModifiedCurrent at the same time."
                    , "RowStateFilterは、ModifiedOriginalとModifiedCurrentを同時に表示することはできません。"
                    );
                messages.Add(
                    "RowStateFilter can't show ModifiedOriginal for a child view."
                    , "RowStateFilterは、子のビューに対してModifiedOriginalを表示することはできません。"
                    );
                messages.Add(
                    "Save Export XML Schema..."
                    , "エクスポートする XML スキーマを保存..."
                    );
                messages.Add(
                    "Save schema to a file"
                    , "スキーマをファイルに保存"
                    );
                messages.Add(
                    "Save schema..."
                    , "スキーマを保存します..."
                    );
                messages.Add(
                    "Save the current schema"
                    , "現在のスキーマを保存します。"
                    );
                messages.Add(
                    "Save the schema with a new name"
                    , "スキーマを新しい名前で保存します。"
                    );
                messages.Add(
                    "Schema"
                    , "スキーマ"
                    );
                messages.Add(
                    "Schema Connection:"
                    , "スキーマの接続:"
                    );
                messages.Add(
                    "Schema Designer"
                    , "スキーマデザイナ"
                    );
                messages.Add(
                    "Schema Designer is already running"
                    , "デザイナは既に実行しています。"
                    );
                messages.Add(
                    "Schema file path not specified."
                    , "スキーマgファイルのパスが指定されていません。"
                    );
                messages.Add(
                    "Schema verification failed. Using this schema may cause errors. Save anyway?"
                    , "スキーマの検証に失敗しました。このスキーマを使用するとエラーが発生します。保存を実行しますか？"
                    );
                messages.Add(
                    "SelectCommandText property can be used only with DataMode=SqlBased."
                    , "SelectCommandTextプロパティは、DataMode=SqlBasedのときのみ使用することができます。"
                    );
                messages.Add(
                    "Selected:"
                    , "選択されました。"
                    );
                messages.Add(
                    "Serialized data set belongs to a different data library, according to its properties DataLibrary/SchemaClassName/DataSetDef."
                    , "シリアル化されたデータセットは、DataLibrary/SchemaClassName/DataSetDefプロパティに従って、異なるデータライブラリに属します。"
                    );
                // This is the error text tied to the CacheProperties.PoolSize and PoolTimeout
                // descriptions. Its parenthesised note that PoolTimeout is non-zero is kept in the
                // value.
                messages.Add(
                    "Server operation timed out. Not less than PoolSize objects are already created, and they have all been busy for PoolTimeout seconds (PoolTimeout is non-zero)"
                    , "サーバーの操作がタイムアウトしました。PoolSizeオブジェクトと同様のものがすでに生成され、それらはすべて「PoolTimeout」秒の間、ビジー状態です(PoolTimeoutはゼロではありません)。"
                    );
                messages.Add(
                    "Set Connection.DbConnection before setting Connection.DbTransaction."
                    , "Connection.DbTransactionの設定前に、Connection.DbConnectionを設定してください。"
                    );
                messages.Add(
                    "Shows or hides the Connections window"
                    , "Connectionsウィンドウを表示または非表示にします。"
                    );
                messages.Add(
                    "Shows or hides the Database Tables window"
                    , "Database Tablesウィンドウを表示または非表示にします。"
                    );
                messages.Add(
                    "Shows or hides the DataSets window"
                    , "DataSetsウィンドウを表示または非表示にします。"
                    );
                messages.Add(
                    "Shows or hides the Information window"
                    , "情報ウィンドウを表示／非表示"
                    );
                messages.Add(
                    "Shows or hides the Output window"
                    , "出力ウィンドウを表示／非表示"
                    );
                messages.Add(
                    "Shows or hides the Relations window"
                    , "Relationsウィンドウを表示または非表示にします。"
                    );
                messages.Add(
                    "Shows or hides the Tables window"
                    , "Tablesウィンドウを表示または非表示にします。"
                    );
                messages.Add(
                    "Shows the Options dialog"
                    , "オプションダイアログを表示します。"
                    );
                messages.Add(
                    "Simple Table"
                    , "シンプルテーブル"
                    );
                messages.Add(
                    "Simple table not found or not used in the data set: "
                    , "データセット中に単純テーブルが見つからないか、または使用されていません。"
                    );
                messages.Add(
                    "Simple Tables"
                    , "単純テーブル"
                    );
                messages.Add(
                    "Some CompositeDefView objects have more than one parent"
                    , "いくつかのCompositeDefViewオブジェクトが、複数の親を持っています。"
                    );
                messages.Add(
                    "Some filter conditions do not apply to any TableView of this C1DataSet."
                    , "いくつかのフィルタ条件は、C1DataSetのどのTableViewにも適用されません。"
                    );
                messages.Add(
                    "SQL fields"
                    , "SQLフィールド"
                    );
                messages.Add(
                    "SQL-based table must have non-empty Connection and empty DbTableName"
                    , "SQLベースのテーブルでは、Connectionは空値であってはならず、DbTableNameは空値である必要があります。"
                    );
                // The four Storage keys state call-order rules: StorageChangeBegin once, then
                // StorageChanged and StorageChangeEnd once each. This table only holds the
                // sentences, not the state that would detect repeated calls.
                messages.Add(
                    "StorageChangeBegin has already been called."
                    , "StorageChangeBeginはすでに呼び出されています。"
                    );
                messages.Add(
                    "StorageChangeBegin has not been called."
                    , "StorageChangeBeginは呼び出されていません。"
                    );
                messages.Add(
                    "StorageChanged has already been called."
                    , "StorageChangedはすでに呼び出されました。"
                    );
                messages.Add(
                    "StorageChangeEnd has already been called."
                    , "StorageChangeEndはすでに呼び出されました。"
                    );
                messages.Add(
                    "Table"
                    , "テーブル"
                    );
                // The table keys keep {0} before {1}. Filled with "Orders" and "T1", the Japanese
                // reads "テーブルOrders（スキーマテーブル名：T1）", matching the English order.
                messages.Add(
                    "Table {0} (Schema table name: {1}) errors/warnings"
                    , "テーブル{0}（スキーマテーブル名：{1}）エラー／警告"
                    );
                messages.Add(
                    "Table {0} (Schema table name: {1}): OK."
                    , "テーブル{0}（スキーマテーブル名：{1}）：OK"
                    );
                messages.Add(
                    "Table {0} does not have joins connecting it to its parent."
                    , "テーブル{0}には、親に接続するための結合がありません。"
                    );
                messages.Add(
                    "Table {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the table?"
                    , "Table {0}が他のスキーマオブジェクトで使用されています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。テーブルを削除しますか？"
                    );
                messages.Add(
                    "Table name {0} is not unique"
                    , "テーブル名 {0} がユニークではありません。"
                    );
                messages.Add(
                    "Table name not specified"
                    , "テーブル名が指定されていません。"
                    );
                messages.Add(
                    "Table not found."
                    , "テーブルが見つかりません。"
                    );
                messages.Add(
                    "Table property is not specified."
                    , "Tableプロパティが指定されていません。"
                    );
                messages.Add(
                    "Table property not specified for the following CompositeDefView: {0}"
                    , "次のCompositeDefViewに対して、Tableプロパティが指定されていません。"
                    );
                messages.Add(
                    "Table view"
                    , "テーブルビュー"
                    );
                // {0} is the table view name. The rule it carries is that MemoryResident=True
                // needs ReadOnly set to True on both the table view and its underlying table.
                messages.Add(
                    "Table view {0}: If MemoryResident=True, the table view's ReadOnly and the underlying table's ReadOnly must be set to True."
                    , "テーブルビュー{0}：MemoryResident=Trueの場合は、テーブルビューの読み取り専用プロパティ、および基礎となっているテーブルの読み取り専用プロパティはTrueに設定しなければなりません。"
                    );
                messages.Add(
                    "Table view field"
                    , "テーブルビューのフィールド"
                    );
                messages.Add(
                    "Table views in virtual mode are not allowed in GetDefaultTableViewRows method."
                    , "GetDefaultTableViewRowsメソッド内では、仮想モードでのテーブルビューは許可されません。"
                    );
                messages.Add(
                    "Table views in virtual mode are not allowed in SetTableViewRows method."
                    , "SetTableViewRowsメソッド内では、仮想モードでのテーブルビューは許可されません。"
                    );
                messages.Add(
                    "Table with empty PrimaryKey must be read-only"
                    , "主キーが空値のテーブルビューは、読み取り専用でなければなりません。"
                    );
                messages.Add(
                    "Table: {0}"
                    , "テーブル：{0}"
                    );
                messages.Add(
                    "TableDef property not specified for the following TableView: {0}"
                    , "次のTableViewに対して、TableDefプロパティが指定されていません："
                    );
                messages.Add(
                    "TableField"
                    , "TableField"
                    );
                messages.Add(
                    "TableField must belong to the same Table."
                    , "TableFieldは同じテーブルに属さなければなりません。"
                    );
                messages.Add(
                    "Tables"
                    , "テーブル"
                    );
                messages.Add(
                    "Tables accessible to but not owned by the user"
                    , "テーブルはアクセス可能ですが、ユーザーに所有されていません。"
                    );
                messages.Add(
                    "Tables owned by the user"
                    , "テーブルはユーザーに所有されています。"
                    );
                // These three keys each take a TableView name as {0} and combine virtual mode,
                // cached data sets and an empty PrimaryKey. Each setting name is kept as written
                // inside the value.
                messages.Add(
                    "TableView {0} in virtual mode (see DataAccessMode property) cannot be used in a cached dataset (CacheProperties.CacheMode other than InWebForms)."
                    , "仮想モード中のTableView {0} （DataAccessModeを参照）は、キャッシュされたデータ（InWebForms以外のCacheProperties.CacheMode）内では使用することができません。"
                    );
                messages.Add(
                    "TableView {0} in virtual mode (see DataAccessMode property) cannot have empty PrimaryKey."
                    , "仮想モード中のTableView {0} （DataAccessModeを参照）は、空値のPrimaryKeyを持つことはできません。"
                    );
                messages.Add(
                    "TableView {0} with empty PrimaryKey cannot be used in a cached dataset (CacheProperties.CacheMode other than NotCached)."
                    , "PrimaryKeyが空値のTableView {0} は、キャッシュされたデータセット内では使用することができません。"
                    );
                messages.Add(
                    "TableViewField must belong to the same CompositeTableDef."
                    , "TableViewFieldは、同じCompositeTableDefに属さなければなりません。"
                    );
                messages.Add(
                    "The C1DataTable must represent a Table."
                    , "C1DataTableはテーブルを表さなければなりません。"
                    );
                // This message states that the count of rows in each tableRows element must equal
                // the number of main constituent simple tables in a composite table view. It is
                // the size counterpart of the element-type rule stated in the earlier tableRows
                // messages.
                messages.Add(
                    "The number of elements (table rows) in a collection element of tableRows is not equal to the number of main constituent simple tables in the composite table view."
                    , "tableRowsのコレクション要素中の要素(テーブルの行)の数は、複合テーブルビュー中で主として構成している単純テーブルの数と等しくありません。"
                    );
                messages.Add(
                    "The schema is marked as a version not supported by the current version of C1DataObjects and cannot be loaded."
                    , "スキーマが、現在のバージョンのC1DataObjectsによってサポートされないバージョンとしてマークされ、ロードすることができません。"
                    );
                messages.Add(
                    "The schema was saved with a previous version of C1DataObjects. When saved, it will be saved in the current version format."
                    , "このスキーマは前バージョンのC1DataObjectsで保存されました。次に保存するときには、現バージョンのフォーマットで保存されます。"
                    );
                messages.Add(
                    "There already exists a C1DataSetLogic component for the data set "
                    , "データセットに対するC1DataSetLogicコンポーネントが、すでに存在します。"
                    );
                messages.Add(
                    "There already exists a C1TableLogic component for the table "
                    , "すでにテーブルに対するC1TableLogicコンポーネントが存在します。"
                    );
                messages.Add(
                    "There are loops in the composite table diagram"
                    , "複合テーブルのダイアグラム中にループがあります。"
                    );
                messages.Add(
                    "There are no fields for database INSERT in table "
                    , "テーブル内に、データベースのINSERTのためのフィールドがありません。"
                    );
                messages.Add(
                    "There are no fields for database UPDATE in table "
                    , "テーブル内に、データベースのUPDATEのためのフィールドがありません。"
                    );
                messages.Add(
                    "There are no fields to locate the record for database DELETE in table "
                    , "テーブル内に、データベースのDELETEのためのレコードを配置するフィールドがありません。"
                    );
                messages.Add(
                    "There are no fields to locate the record for database UPDATE in table "
                    , "テーブル内に、データベースのUPDATEのためのレコードを配置するフィールドがありません"
                    );
                messages.Add(
                    "There is no target row for this operation."
                    , "この操作に対するターゲット行がありません。"
                    );
                // The numbers of seconds and minutes are written out in both key and value, 10 and
                // 30. Like every key here, it matches only the exact uppercase opening and the
                // full remaining text.
                messages.Add(
                    "THIS EXCEPTION WILL NOT APPEAR IF YOU WAIT 10 SECONDS AND REFRESH THIS PAGE IN THE BROWSER. This web application was built with unlicensed version of C1DataObjects. It is functioning in evaluation mode. It requires a 10 sec pause before attempting to fill a data set after first request (also, it will only function for 30 minutes without restarting IIS)."
                    , "10秒待ってブラウザ中のこのページをリフレッシュすれば、この例外は現われません。このWebアプリケーションは、C1DataObjectsの無ライセンスバージョンでビルドされました。これは評価モードで機能しています。この場合、最初のリクエスト後にデータセットにデータが設定されるまでに10秒間を要します(また、IISを再開せずに30分間のみ機能します)。"
                    );
                messages.Add(
                    "This property cannot be changed while Schema Designer is open."
                    , "このプロパティは、スキーマデザイナが開いている間は変更することができません。"
                    );
                messages.Add(
                    "This web application was built with unlicensed version of C1DataObjects. It is functioning in evaluation mode. To continue using this application after 30 minutes, you must restart IIS."
                    , "このWebアプリケーションは、C1DataObjectsの無ライセンスバージョンでビルドされました。これは評価モードで機能しています。このアプリケーションを使用し続けるためには、30分後にIISを再開する必要があります。"
                    );
                messages.Add(
                    "To get additional information about a relation, select it in the context menu"
                    , "リレーションに関する追加情報を得るには、コンテキストメニューから項目を選択してください。"
                    );
                // "Total {0} error(s), {1} warning(s)" keeps both slots in order. With 0 and 2, it
                // reads "合計0個のエラー、2個の警告".
                messages.Add(
                    "Total {0} error(s), {1} warning(s)"
                    , "合計{0}個のエラー、{1}個の警告"
                    );
                messages.Add(
                    "Total relations: {0}"
                    , "リレーションの合計：{0}"
                    );
                messages.Add(
                    "Total view relations: {0}"
                    , "ビューのリレーションの合計：{0}"
                    );
                // The seven "Type not supported in ..." keys end in ": " and take a type name.
                // Their values end in a full-width colon, so the appended type name follows
                // directly in both languages.
                messages.Add(
                    "Type not supported in addition: "
                    , "足し算ではサポートされない型："
                    );
                messages.Add(
                    "Type not supported in aggregation: "
                    , "総計ではサポートされない型："
                    );
                messages.Add(
                    "Type not supported in comparison: "
                    , "比較ではサポートされない型："
                    );
                messages.Add(
                    "Type not supported in division: "
                    , "除算ではサポートされない型："
                    );
                messages.Add(
                    "Type not supported in multiplication: "
                    , "乗算ではサポートされない型："
                    );
                messages.Add(
                    "Type not supported in square root: "
                    , "平方根ではサポートされない型："
                    );
                messages.Add(
                    "Type not supported in subtraction: "
                    , "引き算ではサポートされない型："
                    );
                // This key names the ServiceClassName property and the RemoteDataService type,
                // both kept in Latin script in the value.
                messages.Add(
                    "Type specified in the ServiceClassName property is either not found or is not derived from RemoteDataService."
                    , "ServiceClassNameプロパティ内で指定された型が見つからないが、RemoteDataServiceから派生していません。"
                    );
                messages.Add(
                    "Unbound table must have empty Connection and empty DbTableName"
                    , "非連結テーブルでは、ConnectionとDbTableNameが空でなければなりません。、"
                    );
                messages.Add(
                    "Unknown"
                    , "未知"
                    );
                messages.Add(
                    "Unnamed"
                    , "無名"
                    );
                messages.Add(
                    "unnamed connection"
                    , "接続名不明"
                    );
                messages.Add(
                    "Untitled"
                    , "タイトルなし"
                    );
                messages.Add(
                    "Update"
                    , "更新"
                    );
                messages.Add(
                    "Update failed."
                    , "更新に失敗しました。"
                    );
                messages.Add(
                    "Update or GetChange for individual composite tables is not allowed. Use Update() to update the whole data set."
                    , "各複合テーブルに対する更新またはGetChangeは許可されていません。データセット全体を更新するためのUpdate()を使用してください。 "
                    );
                messages.Add(
                    "Update or GetChange for individual tables used with 1-M relation in a composite table is not allowed. Use Update() to update the whole data set."
                    , "複合テーブル内の１対多リレーションで使われている各テーブルに対し、更新またはGetChangeは許可されていません。データセット全体を更新するためのUpdate()を使用してください。"
                    );
                messages.Add(
                    "Use new connection string"
                    , "新規接続文字列を使用"
                    );
                messages.Add(
                    "Verifies the schema"
                    , "スキーマを検証します。"
                    );
                messages.Add(
                    "Verifying..."
                    , "検証中..."
                    );
                messages.Add(
                    "View"
                    , "ビュー"
                    );
                messages.Add(
                    "View relations"
                    , "ビューのリレーション"
                    );
                messages.Add(
                    "ViewRelation"
                    , "ViewRelation"
                    );
                messages.Add(
                    "Views"
                    , "ビュー"
                    );
                messages.Add(
                    "Views cannot be used with a table view in virtual mode (DataAccessMode = Virtual or VirtualUnlimited)."
                    , "仮想モード(DataAccessMode = Virtual または VirtualUnlimited)では、テーブルビューと共にビューを用いることはできません。"
                    );
                messages.Add(
                    "Virtual mode cannot be used in the child part of a parent-child relation (child must have TableView.DataAccessMode = Static)."
                    , "親-子リレーションの子パート内で、仮想モードを用いることはできません（子は、TableView.DataAccessMode = Staticでなければなりません）。"
                    );
                messages.Add(
                    "Warning(s) in connection: {0}"
                    , "次の接続中の警告：{0}"
                    );
                messages.Add(
                    "Warning(s) in DataSet: {0}"
                    , "次のデータセット中の警告：{0}"
                    );
                messages.Add(
                    "Warning(s) in relation: {0}"
                    , "次のリレーション中の警告：{0}"
                    );
                messages.Add(
                    "Warning(s) in table: {0}"
                    , "次のテーブル中の警告：{0}"
                    );
                messages.Add(
                    "Warning: All existing fields will be deleted. Proceed?"
                    , "既存フィールドがすべて削除されます。処理を続けますか？"
                    );
                messages.Add(
                    "Warning: Connection String is empty. If you decide to continue, you can specify connection properties later in the Schema Designer."
                    , "警告: 接続文字列が設定されていません。このまま続ける場合、後にスキーマデザイナ内で接続プロパティを指定することは可能です。"
                    );
                messages.Add(
                    "Warning: Could not process schema relation {0}. Its parent and child tables use different connections."
                    , "スキーマのリレーション{0}を処理できませんでした。親テーブルと子テーブルが異なる接続を使用しています。"
                    );
                messages.Add(
                    "Warning: Could not process schema relation {0}. Parent or child table not specified."
                    , "スキーマのリレーション{0}を処理できませんでした。親または子が指定されていません。"
                    );
                // These database and schema comparison warnings start with "Warning:", and their
                // values drop that label. The next key reorders slots: {2} is the relationship and
                // {0} and {1} the tables, and the value lists them as {0}, {1}, then {2}.
                messages.Add(
                    "Warning: Database relationship {0} has no corresponding schema relation. Relationship condition(s):"
                    , "データセットのリレーション{0}に対応するスキーマのリレーションがありません。リレーションの条件："
                    );
                messages.Add(
                    "Warning: Database relationship {2} has no corresponding schema relation between tables {0} and {1}. Relationship condition(s):"
                    , "テーブル {0} と テーブル {1} の間で、データセットのリレーション{2}に対応するスキーマのリレーションがありません。リレーションの条件："
                    );
                messages.Add(
                    "Warning: Database relationship condition {1} does not exist in the schema relation {0}."
                    , "データベースのリレーションの条件 {1} が、スキーマのリレーション {0} 中に存在しません。"
                    );
                messages.Add(
                    "Warning: Field {0}.{1} does not exist in the schema table."
                    , "フィールド {0}.{1}がスキーマのテーブル中に存在しません。"
                    );
                // All three slots are kept in order: field {0}, property {1} and recommended value
                // {2}. With "Name", "MaxLength" and "50", the Japanese ends "推奨値： 50".
                messages.Add(
                    "Warning: Schema field {0} has {1} property value inconsistent with the database field property value. Recommended value: {2}"
                    , "スキーマのフィールド {0} の {1} プロパティの値 が、データベースのプロパティ値と矛盾します。推奨値： {2}"
                    );
                messages.Add(
                    "Warning: Schema join condition {0} does not exist in the database relationship."
                    , "スキーマの結合条件 {0} がデータベースのリレーション中に存在しません。"
                    );
                messages.Add(
                    "Warning: Schema relation {0} has no corresponding database relationship."
                    , "スキーマのリレーション {0} に対応するデータベースのリレーションが存在しません。"
                    );
                messages.Add(
                    "Warning: SelectCommandText property is empty."
                    , "SelectCommandText プロパティの値が空です。"
                    );
                messages.Add(
                    "Warning: Table {0} does not exist in the schema."
                    , "テーブル {0} がスキーマ中に存在しません。"
                    );
                // This is the last messages entry; the per-form tables start after it. A duplicate
                // anywhere among the messages keys would throw ArgumentException here, before any
                // form table is created.
                messages.Add(
                    "You need to check at least one category of objects for import to proceed."
                    , "インポートを続けるために、少なくとも1つのカテゴリのオブジェクトをチェックする必要があります。"
                    );

                // Each form gets its own fresh Hashtable, filled first and then stored in forms
                // under the form's class name. Because the tables are separate, the same English
                // key, such as "Cancel" or "OK", can appear in many forms without clashing.
                Hashtable ccAddEntitiesForm = new Hashtable();
                ccAddEntitiesForm.Add(
                    "<"
                    , "<"
                    );
                ccAddEntitiesForm.Add(
                    "<<"
                    , "<<"
                    );
                ccAddEntitiesForm.Add(
                    ">"
                    , ">"
                    );
                ccAddEntitiesForm.Add(
                    ">>"
                    , ">>"
                    );
                ccAddEntitiesForm.Add(
                    "Add tables"
                    , "テーブルの追加"
                    );
                ccAddEntitiesForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccAddEntitiesForm.Add(
                    "Create view relations"
                    , "ビューのリレーションを生成"
                    );
                ccAddEntitiesForm.Add(
                    "Existing tables:"
                    , "既存のテーブル："
                    );
                ccAddEntitiesForm.Add(
                    "Help"
                    , "ヘルプ"
                    );
                ccAddEntitiesForm.Add(
                    "OK"
                    , "OK"
                    );
                ccAddEntitiesForm.Add(
                    "Selected tables:"
                    , "選択済みのテーブル:"
                    );
                // forms maps a form name to a nested Hashtable, so a reader must cast the value,
                // for example (Hashtable)forms["AddEntitiesForm"]. Adding the same form name twice
                // would throw, as it would in the other tables.
                forms.Add("AddEntitiesForm", ccAddEntitiesForm);
                // BaseCollectionEditorCtrl starts with "-", which maps to itself. A menu separator
                // or similar dash text therefore comes back unchanged from a lookup.
                Hashtable ccBaseCollectionEditorCtrl = new Hashtable();
                ccBaseCollectionEditorCtrl.Add(
                    "-"
                    , "-"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    " Items"
                    , " アイテム"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    " Properties"
                    , " プロパティ"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Add"
                    , "追加"
                    );
                // The ampersand marks an access-key letter. The Japanese value keeps that letter
                // in parentheses, so "Cop&y" becomes "コピー(&Y)" and the same key is still
                // reachable.
                ccBaseCollectionEditorCtrl.Add(
                    "Cop&y"
                    , "コピー(&Y)"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Cu&t"
                    , "切り取り(&T)"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Move down"
                    , "下へ移動"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Move up"
                    , "上へ移動"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Paste"
                    , "貼り付け"
                    );
                // "propertyGrid1", "statusBar2" and "statusPanel" map to themselves. A lookup for
                // these names returns the same text, where an unlisted key would yield null.
                ccBaseCollectionEditorCtrl.Add(
                    "propertyGrid1"
                    , "propertyGrid1"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Remove"
                    , "削除"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Rename"
                    , "名前の変更"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Sort by Name"
                    , "名前でソート"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "statusBar2"
                    , "statusBar2"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "statusPanel"
                    , "statusPanel"
                    );
                // "Categorized", "Alphabetic" and "Property Pages" appear in several form tables
                // with the same values. Each table needs its own copy because forms holds no
                // shared table for them.
                ccBaseCollectionEditorCtrl.Add(
                    "Categorized"
                    , "項目別"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Alphabetic"
                    , "アルファベット"
                    );
                ccBaseCollectionEditorCtrl.Add(
                    "Property Pages"
                    , "プロパティ ページ"
                    );
                // BaseCollectionEditorCtrl is stored under that name. Its " Items" and "
                // Properties" keys keep their leading space, as the space-led fragments in
                // messages do.
                forms.Add("BaseCollectionEditorCtrl", ccBaseCollectionEditorCtrl);
                Hashtable ccBaseCollectionEditorForm = new Hashtable();
                ccBaseCollectionEditorForm.Add(
                    "Close"
                    , "閉じる"
                    );
                ccBaseCollectionEditorForm.Add(
                    "Collection Editor"
                    , "コレクションエディタ"
                    );
                forms.Add("BaseCollectionEditorForm", ccBaseCollectionEditorForm);
                // BdpConnectionEditorForm follows the same pattern of a fresh table filled and
                // then registered. Its "Rename" key maps to the unchanged English word.
                Hashtable ccBdpConnectionEditorForm = new Hashtable();
                ccBdpConnectionEditorForm.Add(
                    "Add"
                    , "追加"
                    );
                ccBdpConnectionEditorForm.Add(
                    "BDP Connections Editor"
                    , "BDP コレクションエディタ"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Connection &Settings:"
                    , "接続の設定(&S):"
                    );
                ccBdpConnectionEditorForm.Add(
                    "New connection"
                    , "新規接続"
                    );
                ccBdpConnectionEditorForm.Add(
                    "OK"
                    , "OK"
                    );
                ccBdpConnectionEditorForm.Add(
                    "propertyGrid1"
                    , "propertyGrid1"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Remove"
                    , "削除"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Remove connection"
                    , "接続解除"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Rename"
                    , "Rename"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Save as default BDP connections on exit"
                    , "終了時にデフォルトのBDP接続として保存"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Test connection"
                    , "テスト接続"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Categorized"
                    , "項目別"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Alphabetic"
                    , "アルファベット"
                    );
                ccBdpConnectionEditorForm.Add(
                    "Property Pages"
                    , "プロパティ ページ"
                    );
                // BdpConnectionEditorForm is registered only after all fifteen of its entries are
                // added. If one Add failed, forms would not receive this table.
                forms.Add("BdpConnectionEditorForm", ccBdpConnectionEditorForm);
                // ComplexEntityDesignerCtrl has just two entries. DataSetDefDesignerCtrl later
                // repeats "Diagram" and "Properties" with the same values in its own table.
                Hashtable ccComplexEntityDesignerCtrl = new Hashtable();
                ccComplexEntityDesignerCtrl.Add(
                    "Diagram"
                    , "ダイアグラム"
                    );
                ccComplexEntityDesignerCtrl.Add(
                    "Properties"
                    , "プロパティ"
                    );
                forms.Add("ComplexEntityDesignerCtrl", ccComplexEntityDesignerCtrl);
                // ConnectionDesignerCtrl's "Connection type:" maps to a different Japanese phrase
                // than the messages entry with the same key. Which phrase a caller gets depends on
                // whether it reads messages or this form's table.
                Hashtable ccConnectionDesignerCtrl = new Hashtable();
                ccConnectionDesignerCtrl.Add(
                    "..."
                    , "..."
                    );
                ccConnectionDesignerCtrl.Add(
                    "Connection string:"
                    , "接続文字列:"
                    );
                ccConnectionDesignerCtrl.Add(
                    "Connection type:"
                    , "接続の種類:"
                    );
                ccConnectionDesignerCtrl.Add(
                    "OLE DB"
                    , "OLE DB"
                    );
                ccConnectionDesignerCtrl.Add(
                    "Properties:"
                    , "プロパティ:"
                    );
                ccConnectionDesignerCtrl.Add(
                    "propertyGrid1"
                    , "propertyGrid1"
                    );
                ccConnectionDesignerCtrl.Add(
                    "Categorized"
                    , "項目別"
                    );
                ccConnectionDesignerCtrl.Add(
                    "Alphabetic"
                    , "アルファベット"
                    );
                ccConnectionDesignerCtrl.Add(
                    "Property Pages"
                    , "プロパティ ページ"
                    );
                forms.Add("ConnectionDesignerCtrl", ccConnectionDesignerCtrl);
                // ConnectionsListCtrl, DiagramsListCtrl, EntitiesListCtrl and
                // RelationshipsListCtrl each carry "Add" and "Remove". Every list control has its
                // own copy of these two entries.
                Hashtable ccConnectionsListCtrl = new Hashtable();
                ccConnectionsListCtrl.Add(
                    "Add"
                    , "追加"
                    );
                ccConnectionsListCtrl.Add(
                    "Remove"
                    , "削除"
                    );
                forms.Add("ConnectionsListCtrl", ccConnectionsListCtrl);
                Hashtable ccDataSetDefDesignerCtrl = new Hashtable();
                ccDataSetDefDesignerCtrl.Add(
                    "Diagram"
                    , "ダイアグラム"
                    );
                ccDataSetDefDesignerCtrl.Add(
                    "Properties"
                    , "プロパティ"
                    );
                ccDataSetDefDesignerCtrl.Add(
                    "PropertyGrid"
                    , "PropertyGrid"
                    );
                ccDataSetDefDesignerCtrl.Add(
                    "Categorized"
                    , "項目別"
                    );
                ccDataSetDefDesignerCtrl.Add(
                    "Alphabetic"
                    , "アルファベット"
                    );
                ccDataSetDefDesignerCtrl.Add(
                    "Property Pages"
                    , "プロパティ ページ"
                    );
                forms.Add("DataSetDefDesignerCtrl", ccDataSetDefDesignerCtrl);
                // DbConnectForm holds three entries. Its "Connect to database" value differs
                // slightly from the messages and TablesListCtrl values for the same key, since
                // each table keeps its own text.
                Hashtable ccDbConnectForm = new Hashtable();
                ccDbConnectForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccDbConnectForm.Add(
                    "Connect to database"
                    , "データベースに接続"
                    );
                ccDbConnectForm.Add(
                    "OK"
                    , "OK"
                    );
                forms.Add("DbConnectForm", ccDbConnectForm);
                // In "&Import objects:" the colon stays after the added "(&I)" in the value,
                // giving "オブジェクトのインポート(&I):". The "&User name:" and "&Password:" entries follow
                // the same layout.
                Hashtable ccDBConnectionCtrl = new Hashtable();
                ccDBConnectionCtrl.Add(
                    "&Import objects:"
                    , "オブジェクトのインポート(&I):"
                    );
                ccDBConnectionCtrl.Add(
                    "&Password:"
                    , "パスワード(&P):"
                    );
                ccDBConnectionCtrl.Add(
                    "&User name:"
                    , "ユーザー名(&U):"
                    );
                ccDBConnectionCtrl.Add(
                    "..."
                    , "..."
                    );
                ccDBConnectionCtrl.Add(
                    "Connection &timeout:"
                    , "接続タイムアウト(&T:)"
                    );
                ccDBConnectionCtrl.Add(
                    "Connection string:"
                    , "接続文字列:"
                    );
                ccDBConnectionCtrl.Add(
                    "Connection type:"
                    , "接続の種類:"
                    );
                ccDBConnectionCtrl.Add(
                    "Connection:"
                    , "接続:"
                    );
                ccDBConnectionCtrl.Add(
                    "Save connection in schema"
                    , "スキーマ内の接続を保存"
                    );
                forms.Add("DBConnectionCtrl", ccDBConnectionCtrl);
                // DBImportForm holds wizard buttons such as "< Back" and "Next >". The angle
                // brackets stay in both languages, and "Next >" is also a messages key with the
                // same value.
                Hashtable ccDBImportForm = new Hashtable();
                ccDBImportForm.Add(
                    "< Back"
                    , "< 戻る"
                    );
                ccDBImportForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccDBImportForm.Add(
                    "Help"
                    , "ヘルプ"
                    );
                ccDBImportForm.Add(
                    "Import Database Structure"
                    , "データベース構造のインポート"
                    );
                ccDBImportForm.Add(
                    "Import Wizard"
                    , "インポートウィザード"
                    );
                ccDBImportForm.Add(
                    "Next >"
                    , "次へ >"
                    );
                forms.Add("DBImportForm", ccDBImportForm);
                // DBImportTablesCtrl repeats the "<", "<<", ">" and ">>" arrows, which map to
                // themselves, as AddEntitiesForm and DoubleTreeViewCtrl also do in their own
                // tables.
                Hashtable ccDBImportTablesCtrl = new Hashtable();
                ccDBImportTablesCtrl.Add(
                    "<"
                    , "<"
                    );
                ccDBImportTablesCtrl.Add(
                    "<<"
                    , "<<"
                    );
                ccDBImportTablesCtrl.Add(
                    ">"
                    , ">"
                    );
                ccDBImportTablesCtrl.Add(
                    ">>"
                    , ">>"
                    );
                ccDBImportTablesCtrl.Add(
                    "Available tables:"
                    , "利用可能なテーブル："
                    );
                ccDBImportTablesCtrl.Add(
                    "Create relations from foreign key information"
                    , "外部キー情報からリレーションを生成します。"
                    );
                ccDBImportTablesCtrl.Add(
                    "Create schema tables:"
                    , "スキーマテーブルの生成："
                    );
                forms.Add("DBImportTablesCtrl", ccDBImportTablesCtrl);
                // DiagramDesignerCtrl is the diagram editor's table. Its "Relation", "Table" and
                // "Remove" keys also exist in messages, but this table's values are what a
                // form-scoped lookup returns.
                Hashtable ccDiagramDesignerCtrl = new Hashtable();
                ccDiagramDesignerCtrl.Add(
                    "-"
                    , "-"
                    );
                ccDiagramDesignerCtrl.Add(
                    "&Paste"
                    , "貼り付け(&P)"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Add tables..."
                    , "テーブルの追加..."
                    );
                ccDiagramDesignerCtrl.Add(
                    "Clear all tables"
                    , "すべてのテーブルをクリア"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Clear diagram"
                    , "ダイアグラムをクリア"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Cop&y"
                    , "コピー(&Y)"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Cu&t"
                    , "切り取り(&T)"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Edit"
                    , "編集"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Insert new relation between two tables"
                    , "２つのテーブル間に新規リレーションを挿入"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Insert new table"
                    , "新規テーブルを挿入"
                    );
                // "Invert" maps to the same word as the messages fragment " (inverted)", but
                // without parentheses or a leading space. The two are separate keys in separate
                // tables.
                ccDiagramDesignerCtrl.Add(
                    "Invert"
                    , "逆方向"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Pointer"
                    , "ポインタ"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Relation"
                    , "リレーション"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Remove"
                    , "削除"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Selection mode"
                    , "選択モード"
                    );
                ccDiagramDesignerCtrl.Add(
                    "Table"
                    , "テーブル"
                    );
                forms.Add("DiagramDesignerCtrl", ccDiagramDesignerCtrl);
                // DiagramEntityCtrl holds the context-menu entries of one diagram entity. Its
                // "Fields..." value keeps the ellipsis, unlike the messages entry for the same
                // key.
                Hashtable ccDiagramEntityCtrl = new Hashtable();
                ccDiagramEntityCtrl.Add(
                    "-"
                    , "-"
                    );
                ccDiagramEntityCtrl.Add(
                    "&Delete"
                    , "削除(&D)"
                    );
                ccDiagramEntityCtrl.Add(
                    "&Paste"
                    , "貼り付け(&P)"
                    );
                ccDiagramEntityCtrl.Add(
                    "Cop&y"
                    , "コピー(&Y)"
                    );
                ccDiagramEntityCtrl.Add(
                    "Cu&t"
                    , "切り取り(&T)"
                    );
                ccDiagramEntityCtrl.Add(
                    "Edit"
                    , "編集"
                    );
                ccDiagramEntityCtrl.Add(
                    "Fields..."
                    , "フィールド..."
                    );
                // "label_1" maps to itself, like the other control-name keys. The lookup succeeds
                // and returns the same string.
                ccDiagramEntityCtrl.Add(
                    "label_1"
                    , "label_1"
                    );
                ccDiagramEntityCtrl.Add(
                    "Retrieve fields"
                    , "フィールドを取得"
                    );
                forms.Add("DiagramEntityCtrl", ccDiagramEntityCtrl);
                Hashtable ccDiagramsListCtrl = new Hashtable();
                ccDiagramsListCtrl.Add(
                    "Add"
                    , "追加"
                    );
                ccDiagramsListCtrl.Add(
                    "Remove"
                    , "削除"
                    );
                ccDiagramsListCtrl.Add(
                    "Preview data"
                    , "データのプレビュー"
                    );
                forms.Add("DiagramsListCtrl", ccDiagramsListCtrl);
                // DiffOptionsForm collects the schema and database comparison options. Its "Show
                // missing ..." keys each map to a full Japanese sentence ending in a full stop.
                Hashtable ccDiffOptionsForm = new Hashtable();
                ccDiffOptionsForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccDiffOptionsForm.Add(
                    "Compare field properties"
                    , "フィールドのプロパティを比較します。"
                    );
                ccDiffOptionsForm.Add(
                    "OK"
                    , "OK"
                    );
                ccDiffOptionsForm.Add(
                    "Report empty SelectCommandText property for SQL-based tables"
                    , "SQLベースのテーブルに対する、空のSelectCommandTextプロパティをレポートします。"
                    );
                ccDiffOptionsForm.Add(
                    "Schema/database comparison options"
                    , "スキーマ/データベース比較オプション"
                    );
                ccDiffOptionsForm.Add(
                    "Show missing columns"
                    , "不足している列を表示します。"
                    );
                ccDiffOptionsForm.Add(
                    "Show missing relations"
                    , "不足しているリレーションを表示します。"
                    );
                ccDiffOptionsForm.Add(
                    "Show missing tables"
                    , "不足しているテーブルを表示します。"
                    );
                ccDiffOptionsForm.Add(
                    "Warnings"
                    , "オプション"
                    );
                forms.Add("DiffOptionsForm", ccDiffOptionsForm);
                // DiffProcessForm holds the progress window's four captions, including "Status:",
                // whose value keeps an ASCII colon.
                Hashtable ccDiffProcessForm = new Hashtable();
                ccDiffProcessForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccDiffProcessForm.Add(
                    "Comparing schema with database structure..."
                    , "スキーマとデータベース構造を比較しています..."
                    );
                ccDiffProcessForm.Add(
                    "Press Cancel to break comparison"
                    , "比較を中止するには「キャンセル」をクリックしてください。"
                    );
                ccDiffProcessForm.Add(
                    "Status:"
                    , "ステータス:"
                    );
                forms.Add("DiffProcessForm", ccDiffProcessForm);
                Hashtable ccDiffToolForm = new Hashtable();
                ccDiffToolForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccDiffToolForm.Add(
                    "Compare schema with database structure"
                    , "スキーマとデータベース構造を比較"
                    );
                ccDiffToolForm.Add(
                    "OK"
                    , "OK"
                    );
                ccDiffToolForm.Add(
                    "Options..."
                    , "オプション..."
                    );
                forms.Add("DiffToolForm", ccDiffToolForm);
                // DiffWelcomeScreenCtrl repeats "Compare schema with database structure" from
                // DiffToolForm with the same value. Each form table needs its own entry for that
                // key.
                Hashtable ccDiffWelcomeScreenCtrl = new Hashtable();
                ccDiffWelcomeScreenCtrl.Add(
                    "Compare relations"
                    , "リレーションを比較"
                    );
                ccDiffWelcomeScreenCtrl.Add(
                    "Compare schema with database structure"
                    , "スキーマとデータベース構造を比較"
                    );
                ccDiffWelcomeScreenCtrl.Add(
                    "Compare tables and fields"
                    , "テーブルとフィールドを比較"
                    );
                ccDiffWelcomeScreenCtrl.Add(
                    "Compares schema relations with relationships existing in the database."
                    , "スキーマのリレーションを、データベース中に存在するリレーションと比較します。"
                    );
                ccDiffWelcomeScreenCtrl.Add(
                    "Compares tables and fields in the schema with those in the database."
                    , "スキーマ中のテーブルとフィールドを、データベース中に存在するものと比較します。"
                    );
                ccDiffWelcomeScreenCtrl.Add(
                    "Press OK to continue or Cancel to exit."
                    , "続けるには「OK」を、終了するには「キャンセル」をクリックしてください。"
                    );
                forms.Add("DiffWelcomeScreenCtrl", ccDiffWelcomeScreenCtrl);
                // DoubleTreeViewCtrl's "Selected:" maps to a different phrase than the messages
                // key "Selected:". A form-scoped lookup and a messages lookup return different
                // Japanese text for the same English.
                Hashtable ccDoubleTreeViewCtrl = new Hashtable();
                ccDoubleTreeViewCtrl.Add(
                    "<"
                    , "<"
                    );
                ccDoubleTreeViewCtrl.Add(
                    "<<"
                    , "<<"
                    );
                ccDoubleTreeViewCtrl.Add(
                    ">"
                    , ">"
                    );
                ccDoubleTreeViewCtrl.Add(
                    ">>"
                    , ">>"
                    );
                ccDoubleTreeViewCtrl.Add(
                    "Available:"
                    , "利用可能:"
                    );
                ccDoubleTreeViewCtrl.Add(
                    "Selected:"
                    , "選択済み:"
                    );
                forms.Add("DoubleTreeViewCtrl", ccDoubleTreeViewCtrl);
                // EntitiesListCtrl's "Simple Table" maps to a different Japanese word than the
                // messages entry for the same key. The per-form table decides what this control
                // shows.
                Hashtable ccEntitiesListCtrl = new Hashtable();
                ccEntitiesListCtrl.Add(
                    "Add"
                    , "追加"
                    );
                ccEntitiesListCtrl.Add(
                    "Composite Table"
                    , "複合テーブル"
                    );
                ccEntitiesListCtrl.Add(
                    "Remove"
                    , "削除"
                    );
                ccEntitiesListCtrl.Add(
                    "Simple Table"
                    , "単純テーブル"
                    );
                ccEntitiesListCtrl.Add(
                    "Preview data"
                    , "データのプレビュー"
                    );
                forms.Add("EntitiesListCtrl", ccEntitiesListCtrl);
                Hashtable ccEntityDesignerCtrl = new Hashtable();
                ccEntityDesignerCtrl.Add(
                    "propertyGrid1"
                    , "propertyGrid1"
                    );
                ccEntityDesignerCtrl.Add(
                    "Categorized"
                    , "項目別"
                    );
                ccEntityDesignerCtrl.Add(
                    "Alphabetic"
                    , "アルファベット"
                    );
                ccEntityDesignerCtrl.Add(
                    "Property Pages"
                    , "プロパティ ページ"
                    );
                forms.Add("EntityDesignerCtrl", ccEntityDesignerCtrl);
                // ImportNewFieldsForm is a wizard page set. Its "&Available ..." and "&Selected
                // ..." keys keep the access letter as "(&A)" and "(&S)" at the end of the value
                // and drop the colon.
                Hashtable ccImportNewFieldsForm = new Hashtable();
                ccImportNewFieldsForm.Add(
                    "< Back"
                    , "< 戻る"
                    );
                ccImportNewFieldsForm.Add(
                    "Add absent database objects"
                    , "データベースオブジェクトの追加"
                    );
                ccImportNewFieldsForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccImportNewFieldsForm.Add(
                    "Next >"
                    , "次へ >"
                    );
                ccImportNewFieldsForm.Add(
                    "&Available tables and fields:"
                    , "利用可能なテーブルおよびフィールド(&A)"
                    );
                ccImportNewFieldsForm.Add(
                    "&Selected tables and fields:"
                    , "選択済みのテーブルおよびフィールド(&S)"
                    );
                ccImportNewFieldsForm.Add(
                    "Show only tables present in the schema"
                    , "スキーマ中のテーブルのみ表示"
                    );
                ccImportNewFieldsForm.Add(
                    "&Available relations:"
                    , "利用可能なリレーション(&A)"
                    );
                ccImportNewFieldsForm.Add(
                    "&Selected relations:"
                    , "選択済みのリレーション(&S)"
                    );
                ccImportNewFieldsForm.Add(
                    "Press Finish to insert selected objects to the schema. Press Cancel to exit."
                    , "選択したオブジェクトを挿入するには「完了」をクリックしてください。終了するには「キャンセル」をクリックしてください。"
                    );
                ccImportNewFieldsForm.Add(
                    "Press Next when you have selected all necessary tables and fields. Press Cancel to exit."
                    , "必要なすべてのテーブルとフィールドを選択したら「次へ」を、キャンセルする場合には「キャンセル」をクリックしてください。"
                    );
                forms.Add("ImportNewFieldsForm", ccImportNewFieldsForm);
                // ImportNewObjectsCtrl holds a single entry. Its key differs from the similar
                // ImportNewFieldsForm sentence by "into schema" versus "to the schema", so they
                // are separate keys in separate tables.
                Hashtable ccImportNewObjectsCtrl = new Hashtable();
                ccImportNewObjectsCtrl.Add(
                    "Press Finish to insert selected objects into schema. Press Cancel to exit."
                    , "選択したオブジェクトをスキーマに追加するには「完了」を、終了するには「キャンセル」をクリックしてください。"
                    );
                forms.Add("ImportNewObjectsCtrl", ccImportNewObjectsCtrl);
                Hashtable ccImportWelcomeScreenCtrl = new Hashtable();
                // Unlike most entries, "&Connection:" keeps the ampersand directly before the
                // first Japanese character instead of adding "(&C)". The stored value is "&接続:".
                ccImportWelcomeScreenCtrl.Add(
                    "&Connection:"
                    , "&接続:"
                    );
                ccImportWelcomeScreenCtrl.Add(
                    "Add absent database objects"
                    , "データベースオブジェクトの追加"
                    );
                ccImportWelcomeScreenCtrl.Add(
                    "Import objects of the following type:"
                    , "次の型のオブジェクトをインポート:"
                    );
                ccImportWelcomeScreenCtrl.Add(
                    "Import relations"
                    , "リレーションのインポート"
                    );
                ccImportWelcomeScreenCtrl.Add(
                    "Import tables and fields"
                    , "テーブルとフィールドのインポート"
                    );
                ccImportWelcomeScreenCtrl.Add(
                    "Imports database fields and whole tables that are not yet included in the schema. Existing schema objects remain unchanged."
                    , "スキーマ中にまだ含まれていないデータベースのフィールドおよびテーブル全体をインポートします。既存のスキーマオブジェクトは変化しません。"
                    );
                ccImportWelcomeScreenCtrl.Add(
                    "Imports database relationships that are not yet included in the schema. Existing schema objects remain unchanged."
                    , "スキーマ中にまだ含まれていないデータベースのリレーションをインポートします。既存のスキーマオブジェクトは変化しません。"
                    );
                ccImportWelcomeScreenCtrl.Add(
                    "Press Next to continue or Cancel to exit."
                    , "続けるには「次へ」を、終了するには「キャンセル」をクリックしてください。"
                    );
                forms.Add("ImportWelcomeScreenCtrl", ccImportWelcomeScreenCtrl);
                // MainForm has the largest form table, with the menus, toolbar tips and dialog
                // texts of the main window. Access keys are written as "(&X)" after the Japanese
                // words, matching the letter that follows the ampersand in each key.
                Hashtable ccMainForm = new Hashtable();
                ccMainForm.Add(
                    "-"
                    , "-"
                    );
                ccMainForm.Add(
                    "&About..."
                    , "バージョン情報(&A)..."
                    );
                ccMainForm.Add(
                    "&Close page"
                    , "ページを閉じる(&C)"
                    );
                ccMainForm.Add(
                    "&Connect to database..."
                    , "データベースに接続(&C)..."
                    );
                ccMainForm.Add(
                    "&Connections"
                    , "接続(&C)"
                    );
                ccMainForm.Add(
                    "&Contents..."
                    , "目次(&C)..."
                    );
                ccMainForm.Add(
                    "&Cut"
                    , "切り取り(&C)"
                    );
                ccMainForm.Add(
                    "&DataSets"
                    , "データセット(&D)"
                    );
                ccMainForm.Add(
                    "&Delete"
                    , "削除(&D)"
                    );
                ccMainForm.Add(
                    "&Edit"
                    , "編集(&E)"
                    );
                ccMainForm.Add(
                    "&File"
                    , "ファイル(&F)"
                    );
                ccMainForm.Add(
                    "&Help"
                    , "ヘルプ(&H)"
                    );
                ccMainForm.Add(
                    "&Import database structure..."
                    , "データベース構造のインポート(&I)..."
                    );
                ccMainForm.Add(
                    "&Open..."
                    , "開く(&O)..."
                    );
                ccMainForm.Add(
                    "&Options..."
                    , "オプション(&O)..."
                    );
                ccMainForm.Add(
                    "&Paste"
                    , "貼り付け(&P)"
                    );
                ccMainForm.Add(
                    "&Relations"
                    , "リレーション(&R)"
                    );
                ccMainForm.Add(
                    "&Save"
                    , "保存(&S)"
                    );
                ccMainForm.Add(
                    "&Schema"
                    , "スキーマ(&S)"
                    );
                ccMainForm.Add(
                    "&Schema graph"
                    , "スキーマ図(&S)"
                    );
                ccMainForm.Add(
                    "&Tables"
                    , "テーブル(&T)"
                    );
                ccMainForm.Add(
                    "&Verify schema"
                    , "スキーマの検証(&V)"
                    );
                ccMainForm.Add(
                    "&View"
                    , "表示(&V)"
                    );
                ccMainForm.Add(
                    "&Window"
                    , "ウィンドウ(&W)"
                    );
                ccMainForm.Add(
                    "Add absent database objects..."
                    , "データベースオブジェクトの追加..."
                    );
                // MainForm uses "C&opy" with access letter O, while other tables use "Cop&y" with
                // Y. They are different keys, so each form keeps the letter its own menu assigns.
                ccMainForm.Add(
                    "C&opy"
                    , "コピー(&O)"
                    );
                ccMainForm.Add(
                    "Cl&ear schema..."
                    , "スキーマのクリア(&E)..."
                    );
                ccMainForm.Add(
                    "Close"
                    , "閉じる"
                    );
                ccMainForm.Add(
                    "Close All"
                    , "すべて閉じる"
                    );
                ccMainForm.Add(
                    "Close page"
                    , "ページを閉じる"
                    );
                ccMainForm.Add(
                    "Compare schema with database structure..."
                    , "スキーマをデータベース構造と比較..."
                    );
                ccMainForm.Add(
                    "Data&base tables"
                    , "データベースのテーブル(&B)"
                    );
                ccMainForm.Add(
                    "E&xit"
                    , "終了(&E)"
                    );
                // MainForm's "Empty" maps to "空の", while the messages table maps the same key to
                // "空値". The form table wins only when the caller reads from forms["MainForm"].
                ccMainForm.Add(
                    "Empty"
                    , "空の"
                    );
                ccMainForm.Add(
                    "Output"
                    , "出力"
                    );
                ccMainForm.Add(
                    "Read schema from a file"
                    , "ファイルからスキーマを読み込み"
                    );
                ccMainForm.Add(
                    "Reopen"
                    , "再オープン"
                    );
                ccMainForm.Add(
                    "Sa&ve as..."
                    , "名前をつけて保存(&V)..."
                    );
                ccMainForm.Add(
                    "Save the current schema"
                    , "現在のスキーマを保存"
                    );
                // The window-toggle tips here repeat messages keys, for example "Shows or hides
                // the Connections window", with shorter values. A form-scoped read returns these
                // shorter texts.
                ccMainForm.Add(
                    "Shows or hides the Connections window"
                    , "接続ウィンドウを表示/非表示"
                    );
                ccMainForm.Add(
                    "Shows or hides the Database tables window"
                    , "データベーステーブル ウィンドウを表示/非表示"
                    );
                ccMainForm.Add(
                    "Shows or hides the DataSetDefs window"
                    , "データセット ウィンドウ"
                    );
                ccMainForm.Add(
                    "Shows or hides the Relations window"
                    , "リレーションウィンドウを表示/非表示"
                    );
                ccMainForm.Add(
                    "Shows or hides the schema graph"
                    , "スキーマ図を表示/非表示"
                    );
                ccMainForm.Add(
                    "Shows or hides the Tables window"
                    , "テーブル ウィンドウを表示/非表示"
                    );
                ccMainForm.Add(
                    "statusBar1"
                    , "statusBar1"
                    );
                ccMainForm.Add(
                    "toolBarButton1"
                    , "toolBarButton1"
                    );
                // This title key includes a product name and the "Untitled - " prefix, and the
                // value keeps the product name in Latin script. As everywhere, the whole string
                // must match.
                ccMainForm.Add(
                    "Untitled - VelteNor DataObjects Schema Designer"
                    , "タイトルなし - VelteNor DataObjects スキーマデザイナ"
                    );
                ccMainForm.Add(
                    "Windows"
                    , "ウィンドウ"
                    );
                ccMainForm.Add(
                    "Shows or hides the Information window"
                    , "情報ウィンドウを表示／非表示"
                    );
                ccMainForm.Add(
                    "Information"
                    , "情報"
                    );
                ccMainForm.Add(
                    "Open schema file"
                    , "スキーマファイルを開く"
                    );
                // The filter string has four pipe-separated parts in both key and value. The
                // patterns "*.c1dscm" and "*.*" are unchanged, and only the two descriptions are
                // translated, so both strings pair each description with the same pattern.
                ccMainForm.Add(
                    "C1DataObjects schema files (*.c1dscm)|*.c1dscm|All files|*.*"
                    , "C1DataObjects スキーマファイル (*.c1dscm)|*.c1dscm|すべてのファイル|*.*"
                    );
                forms.Add("MainForm", ccMainForm);
                // ObjectInspectorCtrl holds the property-grid captions "Categorized", "Alphabetic"
                // and "Property Pages", plus "propertyGrid1", which maps to itself.
                Hashtable ccObjectInspectorCtrl = new Hashtable();
                ccObjectInspectorCtrl.Add(
                    "propertyGrid1"
                    , "propertyGrid1"
                    );
                ccObjectInspectorCtrl.Add(
                    "Categorized"
                    , "項目別"
                    );
                ccObjectInspectorCtrl.Add(
                    "Alphabetic"
                    , "アルファベット"
                    );
                ccObjectInspectorCtrl.Add(
                    "Property Pages"
                    , "プロパティ ページ"
                    );
                forms.Add("ObjectInspectorCtrl", ccObjectInspectorCtrl);
                // OptionsForm has the Environment and Schema design captions plus assembly version
                // fields. Each access letter from the key, such as R, S, T and D, appears as
                // "(&X)" in the value.
                Hashtable ccOptionsForm = new Hashtable();
                ccOptionsForm.Add(
                    "&Recent file list contains:"
                    , "最近使ったファイルのリストを含む(&R):"
                    );
                ccOptionsForm.Add(
                    "&Status bar"
                    , "ステータスバー(&S)"
                    );
                ccOptionsForm.Add(
                    "&Toolbar"
                    , "ツールバー(&T)"
                    );
                ccOptionsForm.Add(
                    "Automatically add fields to composite tables and data sets on adding fields to tables"
                    , "テーブルにフィールドを追加すると、複合テーブルとデータセットにフィールドを自動的に追加"
                    );
                ccOptionsForm.Add(
                    "Automatically create relations adding tables to diagrams"
                    , "図に追加したテーブルのリレーションを、自動的に生成"
                    );
                ccOptionsForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccOptionsForm.Add(
                    "Confirm &Delete"
                    , "削除の確認(&D)"
                    );
                ccOptionsForm.Add(
                    "Environment"
                    , "環境"
                    );
                ccOptionsForm.Add(
                    "files"
                    , "ファイル"
                    );
                ccOptionsForm.Add(
                    "OK"
                    , "OK"
                    );
                ccOptionsForm.Add(
                    "Options"
                    , "オプション"
                    );
                ccOptionsForm.Add(
                    "Schema design"
                    , "スキーマのデザイン"
                    );
                ccOptionsForm.Add(
                    "Re&create DataObjects DLL on saving schema in Schema Designer"
                    , "スキーマデザイナ内でスキーマを保存するときに、DataObjects DLLを再生成(&C)"
                    );
                ccOptionsForm.Add(
                    "&Output assembly file name:"
                    , "アセンブリファイル名の出力(&O)"
                    );
                ccOptionsForm.Add(
                    "Include version information"
                    , "バージョン情報を含む"
                    );
                ccOptionsForm.Add(
                    "File version number"
                    , "ファイルのバージョン番号"
                    );
                // The four version keys Major, Minor, Build and Revision keep their access letters
                // M, N, B and R. Each value ends with a full-width colon.
                ccOptionsForm.Add(
                    "&Major version:"
                    , "メジャー(&M)："
                    );
                ccOptionsForm.Add(
                    "Mi&nor version:"
                    , "マイナー(&N)："
                    );
                ccOptionsForm.Add(
                    "&Build:"
                    , "ビルド(&B)："
                    );
                ccOptionsForm.Add(
                    "&Revision:"
                    , "リビジョン(&R)："
                    );
                ccOptionsForm.Add(
                    "Auto-increment revision number"
                    , "自動的にリビジョン番号を増加"
                    );
                // This filter keeps four pipe-separated parts, "*.dll" and "*.*", in both strings,
                // with only the two descriptions translated.
                ccOptionsForm.Add(
                    "Assemblies|*.dll|All files|*.*"
                    , "アセンブリ|*.dll|すべてのファイル|*.*"
                    );
                ccOptionsForm.Add(
                    "Save DataObjects DLL As"
                    , "DataObjects DLL に名前をつけて保存"
                    );
                ccOptionsForm.Add(
                    "Automatically change dependent field names on renaming fields"
                    , "フィールド名の変更時に依存フィールド名を自動的に変更"
                    );
                ccOptionsForm.Add(
                    "Sign the assembly"
                    , "アセンブリの署名"
                    );
                ccOptionsForm.Add(
                    "Delay signing"
                    , "署名の削除"
                    );
                ccOptionsForm.Add(
                    "connections"
                    , "接続"
                    );
                // This key has two spaces between "connections" and "list". A lookup must
                // reproduce both spaces, since Hashtable compares the whole string.
                ccOptionsForm.Add(
                    "Recent &connections  list contains:"
                    , "最近接続したリスト(&C):"
                    );
                ccOptionsForm.Add(
                    "Rename all dependent fields"
                    , "すべての依存フィールド名を変更"
                    );
                ccOptionsForm.Add(
                    "Rename dependent fields having the original field name"
                    , "オリジナルのフィールド名を持つ依存フィールド名を変更"
                    );
                forms.Add("OptionsForm", ccOptionsForm);
                // OutputCtrl holds three captions. Its "Copy" key has no ampersand, unlike the
                // "Cop&y" and "C&opy" keys in other tables.
                Hashtable ccOutputCtrl = new Hashtable();
                ccOutputCtrl.Add(
                    "Copy"
                    , "コピー"
                    );
                ccOutputCtrl.Add(
                    "Verification"
                    , "検証"
                    );
                ccOutputCtrl.Add(
                    "Database structure/Schema differencies"
                    , "データベース構造／スキーマ間の違い"
                    );
                forms.Add("OutputCtrl", ccOutputCtrl);
                // PropertiesForm mixes real captions such as "Name:" and "Total fields:" with
                // control names such as "label2", "label4" and "tabPage2", which map to
                // themselves.
                Hashtable ccPropertiesForm = new Hashtable();
                ccPropertiesForm.Add(
                    "Close"
                    , "閉じる"
                    );
                ccPropertiesForm.Add(
                    "Entity"
                    , "エンティティ"
                    );
                ccPropertiesForm.Add(
                    "label2"
                    , "label2"
                    );
                ccPropertiesForm.Add(
                    "label4"
                    , "label4"
                    );
                ccPropertiesForm.Add(
                    "Name:"
                    , "名前:"
                    );
                ccPropertiesForm.Add(
                    "Properties"
                    , "プロパティ"
                    );
                ccPropertiesForm.Add(
                    "tabPage2"
                    , "tabPage2"
                    );
                ccPropertiesForm.Add(
                    "Total fields:"
                    , "合計フィールド:"
                    );
                forms.Add("PropertiesForm", ccPropertiesForm);
                // RelationshipDesignerCtrl keys its property grid as "pgdProps", which maps to
                // itself, alongside the three shared property-grid captions.
                Hashtable ccRelationshipDesignerCtrl = new Hashtable();
                ccRelationshipDesignerCtrl.Add(
                    "pgdProps"
                    , "pgdProps"
                    );
                ccRelationshipDesignerCtrl.Add(
                    "Categorized"
                    , "項目別"
                    );
                ccRelationshipDesignerCtrl.Add(
                    "Alphabetic"
                    , "アルファベット"
                    );
                ccRelationshipDesignerCtrl.Add(
                    "Property Pages"
                    , "プロパティ ページ"
                    );
                forms.Add("RelationshipDesignerCtrl", ccRelationshipDesignerCtrl);
                Hashtable ccRelationshipsListCtrl = new Hashtable();
                ccRelationshipsListCtrl.Add(
                    "Add"
                    , "追加"
                    );
                ccRelationshipsListCtrl.Add(
                    "Remove"
                    , "削除"
                    );
                forms.Add("RelationshipsListCtrl", ccRelationshipsListCtrl);
                // SelectSqlEditorForm holds the SQL editor captions. "SQL statement:" gains a
                // full-width colon in the value.
                Hashtable ccSelectSqlEditorForm = new Hashtable();
                ccSelectSqlEditorForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccSelectSqlEditorForm.Add(
                    "OK"
                    , "OK"
                    );
                // "SELECT * FROM " maps to itself, trailing space included. A caller that looks it
                // up still gets the English SQL prefix, ready to take a table name after the
                // space.
                ccSelectSqlEditorForm.Add(
                    "SELECT * FROM "
                    , "SELECT * FROM "
                    );
                ccSelectSqlEditorForm.Add(
                    "SelectCommandText property"
                    , "SelectCommandTextプロパティ"
                    );
                ccSelectSqlEditorForm.Add(
                    "SQL statement:"
                    , "SQL文："
                    );
                forms.Add("SelectSqlEditorForm", ccSelectSqlEditorForm);
                // TablesListCtrl has a single entry. Its value for "Connect to database" differs
                // from DbConnectForm's value for the same key, since each table holds its own
                // text.
                Hashtable ccTablesListCtrl = new Hashtable();
                ccTablesListCtrl.Add(
                    "Connect to database"
                    , "データベースへの接続"
                    );
                forms.Add("TablesListCtrl", ccTablesListCtrl);
                // ToolWindowBaseCtrl holds the shared tool-window menu. "Move Up" and "Move Down"
                // here differ in case from BaseCollectionEditorCtrl's "Move up" and "Move down",
                // which are in a different table anyway.
                Hashtable ccToolWindowBaseCtrl = new Hashtable();
                ccToolWindowBaseCtrl.Add(
                    "-"
                    , "-"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Add"
                    , "追加"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Copy"
                    , "コピー"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Cut"
                    , "切り取り"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Delete"
                    , "削除"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Open"
                    , "開く"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Move Down"
                    , "下へ移動"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Move Up"
                    , "上へ移動"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Paste"
                    , "貼り付け"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Rename"
                    , "名前の変更"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Sort by Name"
                    , "名前でソート"
                    );
                ccToolWindowBaseCtrl.Add(
                    "Dependencies..."
                    , "依存性..."
                    );
                forms.Add("ToolWindowBaseCtrl", ccToolWindowBaseCtrl);
                // ToolWindowContainerCtrl pairs a "Close window" tip with "label1", which maps to
                // itself.
                Hashtable ccToolWindowContainerCtrl = new Hashtable();
                ccToolWindowContainerCtrl.Add(
                    "Close window"
                    , "ウィンドウを閉じます。"
                    );
                ccToolWindowContainerCtrl.Add(
                    "label1"
                    , "label1"
                    );
                forms.Add("ToolWindowContainerCtrl", ccToolWindowContainerCtrl);
                // PreviewProgressForm holds the data-preview progress captions. Its "Preview
                // data..." keeps the ellipsis, unlike the "Preview data" key in the list controls.
                Hashtable ccPreviewProgressForm = new Hashtable();
                ccPreviewProgressForm.Add(
                    "Press Cancel to abort"
                    , "終了するには「キャンセル」をクリックしてください。"
                    );
                ccPreviewProgressForm.Add(
                    "Preview data..."
                    , "データのプレビュー..."
                    );
                forms.Add("PreviewProgressForm", ccPreviewProgressForm);
                // TablePreviewCtrl and DataSetPreviewCtrl share five keys with identical values.
                // Each still needs its own entries, because a form-scoped read consults only that
                // form's table.
                Hashtable ccTablePreviewCtrl = new Hashtable();
                ccTablePreviewCtrl.Add(
                    "Press 'Commit changes' to commit your changes to the database."
                    , "変更をデータベースにコミットするには、「変更のコミット」をクリックしてください。"
                    );
                ccTablePreviewCtrl.Add(
                    "Commit changes"
                    , "変更のコミット"
                    );
                ccTablePreviewCtrl.Add(
                    "Filter Conditions"
                    , "フィルタ条件"
                    );
                ccTablePreviewCtrl.Add(
                    "Filter SQL conditions (as in C1DataSet.Fill):"
                    , "SQLのフィルタ条件（C1DataSet.Fillにおける）"
                    );
                ccTablePreviewCtrl.Add(
                    "Press 'Fill resultset' to preview data."
                    , "データをプレビューするには、「結果セットの取得」をクリックしてください。"
                    );
                ccTablePreviewCtrl.Add(
                    "Fill resultset"
                    , "結果セットの取得"
                    );
                forms.Add("TablePreviewCtrl", ccTablePreviewCtrl);
                // DataSetPreviewCtrl adds "TableView Name" and "Condition" for its condition grid,
                // on top of the keys shared with TablePreviewCtrl.
                Hashtable ccDataSetPreviewCtrl = new Hashtable();
                ccDataSetPreviewCtrl.Add(
                    "Choose a TableView or the root of a master-detail hierarchy."
                    , "テーブルビューまたはマスター／詳細階層のルートを選択してください。"
                    );
                ccDataSetPreviewCtrl.Add(
                    "TableView Name"
                    , "テーブルビュー名"
                    );
                ccDataSetPreviewCtrl.Add(
                    "Condition"
                    , "条件"
                    );
                ccDataSetPreviewCtrl.Add(
                    "Fill resultset"
                    , "結果セットの取得"
                    );
                ccDataSetPreviewCtrl.Add(
                    "Commit changes"
                    , "変更のコミット"
                    );
                ccDataSetPreviewCtrl.Add(
                    "Press 'Commit changes' to commit your changes to the database."
                    , "変更をデータベースにコミットするには、「変更のコミット」をクリックしてください。"
                    );
                ccDataSetPreviewCtrl.Add(
                    "Press 'Fill resultset' to preview data."
                    , "データをプレビューするには、「結果セットの取得」をクリックしてください。"
                    );
                ccDataSetPreviewCtrl.Add(
                    "Filter SQL conditions (as in C1DataSet.Fill):"
                    , "SQLのフィルタ条件（C1DataSet.Fillにおける）"
                    );
                forms.Add("DataSetPreviewCtrl", ccDataSetPreviewCtrl);
                // DependenciesForm holds the dependency viewer's captions. "Depends On" and
                // "Dependents" map to two distinct Japanese phrases.
                Hashtable ccDependenciesForm = new Hashtable();
                ccDependenciesForm.Add(
                    "Close"
                    , "閉じる"
                    );
                ccDependenciesForm.Add(
                    "Depends On"
                    , "依存されるもの"
                    );
                ccDependenciesForm.Add(
                    "Dependents"
                    , "依存するもの"
                    );
                ccDependenciesForm.Add(
                    "Open"
                    , "開く"
                    );
                ccDependenciesForm.Add(
                    "Schema Object Dependencies"
                    , "依存性"
                    );
                forms.Add("DependenciesForm", ccDependenciesForm);
                // RenameFieldWarningForm holds the prompt shown after a field rename. Its two
                // option keys repeat OptionsForm keys but map to slightly different wording.
                Hashtable ccRenameFieldWarningForm = new Hashtable();
                ccRenameFieldWarningForm.Add(
                    "Cancel"
                    , "キャンセル"
                    );
                ccRenameFieldWarningForm.Add(
                    "Always rename dependent fields without asking, using the selected option (you can cancel this later in the Options dialog, Schema design tab)."
                    , "常に、確認メッセージなしで選択オプションを用いて依存フィールド名を変更します。 (後ほど、オプションダイアログのスキーマデザイン タブでこれをキャンセルすることも可能です)。"
                    );
                // {0} is the renamed field's name, and it stays in the value with spaces around
                // it. With "Qty", the Japanese begins "フィールド Qty の名前を変更しました".
                ccRenameFieldWarningForm.Add(
                    "You have renamed field {0}. All dependent fields (table view fields, composite table fields) can be renamed too. You can rename dependent fields using one of the following options:"
                    , "フィールド {0} の名前を変更しました。すべての依存フィールド (テーブルビューのフィールド、複合テーブルのフィールド) 名も変更可能です。これらの依存フィールド名の変更オプションは次のとおりです:"
                    );
                ccRenameFieldWarningForm.Add(
                    "Rename dependent fields having the original field name"
                    , "オリジナルのフィールド名を持つすべての依存フィールド名を変更"
                    );
                ccRenameFieldWarningForm.Add(
                    "Rename all dependent fields"
                    , "すべての依存フィールド名を変更"
                    );
                // RenameFieldWarningForm is the last table registered in forms. After this Add the
                // "ja" branch ends, and the method returns with all four tables filled.
                forms.Add("RenameFieldWarningForm", ccRenameFieldWarningForm);
            }
        }
    }
}
