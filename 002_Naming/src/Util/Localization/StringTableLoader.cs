/*
 * Fills lookup tables supplied by the caller with Japanese display text, keyed by the exact
 * English text, but only when the culture name begins with "ja". Shared messages, captions and
 * format strings go straight into commonStrings. Each dialog or wizard page gets its own new
 * Hashtable, which is filled and then stored in formStrings under that form's or control's name.
 * The result is a two-level lookup: form name first, then English text. Every insertion uses
 * Hashtable.Add, so the tables passed in must not already hold any of these keys, and one set of
 * tables can be filled only once.
 */
namespace C1.Util.Localization
{
	using System;
	using System.Collections;

	/// <summary>
	/// Holds no state of its own; its one static method works only on the tables passed to it.
	/// </summary>
	internal class StringTableLoader
	{
		
		/// <summary>
		/// culture must not be null, because StartsWith is called on it first and a null value
		/// throws NullReferenceException before anything is added. Hashtable.Add throws
		/// ArgumentException on a duplicate key, and entries added before the failing call stay in
		/// place. So a second call with the same tables throws on the very first key, " - Business
		/// Logic Events", having added nothing.
		/// </summary>
		internal static void LoadJapaneseStrings(Hashtable reservedStrings, Hashtable reservedFormStrings, Hashtable commonStrings, Hashtable formStrings, string culture)
		{
			// The prefix test accepts both neutral and specific names: "ja" and "ja-JP" pass,
			// while "en-US" skips the whole block and leaves every table unchanged. The test is
			// case-sensitive, so "JA-JP" also skips.
			if (culture.StartsWith("ja"))
			{
				// Keys match exactly, including leading spaces. So " - Business Logic Events" here
				// and "Business Logic Events" further down are two separate entries, each with its
				// own value.
				commonStrings.Add(" - Business Logic Events", "ビジネスロジック イベント");
				commonStrings.Add(" (inverted)", " （逆方向）");
				// Some values equal their keys, as " (SQL)" does here. These entries map the text
				// to itself, so the English text stays unchanged under Japanese.
				commonStrings.Add(" (SQL)", " (SQL)");
				// The default Hashtable comparer is case-sensitive, so "(None)" and "(none)" do
				// not collide and each gets its own value. If the two keys were spelled the same,
				// the second Add would throw.
				commonStrings.Add("(None)", "（なし）");
				commonStrings.Add("(none)", "(なし)");
				commonStrings.Add("<Connect to database to retrieve fields...>", "<フィールドを取得するためにデータベースに接続...>");
				commonStrings.Add("<Connect to database to retrieve table names...>", "<テーブル名を取得するためにデータベースに接続...>");
				commonStrings.Add("<Custom...>", "<カスタム...>");
				commonStrings.Add("<Edit connection...>", "<接続の編集...>");
				commonStrings.Add("<user-defined>", "<ユーザー定義>");
				// The value keeps the {0} placeholder but moves it to the front. Formatting the
				// translated text with the same single argument X gives "X のバージョン情報...".
				commonStrings.Add("About {0}...", "{0} のバージョン情報...");
				commonStrings.Add("Add absent fields", "不足フィールドを追加");
				commonStrings.Add("ADO.NET Connection:", "ADO.NET 接続:");
				commonStrings.Add("Alias", "エイリアス");
				commonStrings.Add("Aliases", "エイリアス");
				commonStrings.Add("All existing schema objects will be deleted. Continue?", "既存のスキーマオブジェクトはすべて削除されます。続けてもよろしいですか？");
				commonStrings.Add("Borland Data Provider", "Borlandデータプロバイダ");
				commonStrings.Add("Business Logic Events", "ビジネスロジック イベント");
				commonStrings.Add("C1 DataObjects", "C1 DataObjects");
				commonStrings.Add("C1DataExpress component does not contain any tables.", "C1DataExpress コンポーネントにテーブルが含まれていません。");
				// Property names and settings such as SelectCommandText stay in Latin letters
				// inside the Japanese values, so they still read as the identifiers a user types
				// or sees in a property grid.
				commonStrings.Add("C1ExpressTable.DataAdapter property can be specified only if C1ExpressTable.SelectCommandText is not empty.", "C1ExpressTable.DataAdapterプロパティは、C1ExpressTable.SelectCommandTextが空でないときのみ指定可能です。");
				commonStrings.Add("C1TableLogic.DataAdapter property can be specified only if DbTable.DataMode = SqlBased.", "C1TableLogic.DataAdapterプロパティは、DbTable.DataMode = SqlBasedの場合のみ指定可能です。");
				commonStrings.Add("Calculations", "計算値");
				// All three placeholders, {0}, {1} and {2}, survive in the same order.
				// String.Format with the same three arguments therefore fills the Japanese text
				// just as it fills the English one.
				commonStrings.Add("Can't create data objects assembly. File: {0} Directory: {1} Error: {2}", "データオブジェクトのアセンブリが生成できません。ファイル：{0}  ディレクトリ：{1}  エラー：{2}");
				commonStrings.Add("Cannot find the help file. C1DataObjects may not be correctly installed.", "ヘルプファイルが見つかりません。C1DataObjectsが正しくインストールされているかどうかチェックしてください。");
				commonStrings.Add("Clear schema before import?", "インポート前にスキーマをクリアしますか？");
				commonStrings.Add("Close", "閉じる");
				commonStrings.Add("Collection", "コレクション");
				commonStrings.Add("VelteNor Data(tm) Schema Designer report", "VelteNor Data(tm) スキーマデザイナ レポート");
				commonStrings.Add("VelteNor DataExpress", "VelteNor DataExpress");
				commonStrings.Add("VelteNor DataObjects for .NET", "PowerTools DataObjects for .NET");
				commonStrings.Add("VelteNor DataObjects for .NET is not licensed for design-time use on this computer.", "このコンピュータ上でのデザイン時の使用に対して、PowerTools DataObjects for .NETはライセンスされていません。");
				commonStrings.Add("VelteNor DataObjects Schema Designer", "DataObjectsスキーマデザイナ");
				commonStrings.Add("Composite Table", "複合テーブル");
				commonStrings.Add("Composite Table Editor...", "複合テーブルエディタ...");
				commonStrings.Add("Composite Tables", "複合テーブル");
				commonStrings.Add("CompositeDefRelation", "CompositeDefRelation");
				commonStrings.Add("CompositeDefView", "CompositeDefView");
				commonStrings.Add("CompositeTable", "CompositeTable");
				commonStrings.Add("CompositeTableField", "CompositeTableField");
				commonStrings.Add("Connect to database", "データベースへ接続");
				commonStrings.Add("Connecting to database is not supported for ConnectionType=Custom.", "ConnectionType=Customに対して、データベースへの接続はサポートされません。");
				commonStrings.Add("Connection", "接続");
				commonStrings.Add("Connection String Builder (Data Link Properties dialog) already open.", "接続文字列ビルダ（データリンクプロパティ ダイアログ）は、既に開かれています。");
				commonStrings.Add("Connection string is not specified", "接続文字列が指定されていません。");
				commonStrings.Add("Connection Successful", "接続に成功しました。");
				commonStrings.Add("Connection type:", "接続タイプ:");
				// The {0} placeholder moves to the start of the Japanese sentence, but the value
				// still takes exactly one argument.
				commonStrings.Add("Connection {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the connection?", "{0} 接続は、他のスキーマオブジェクトで使われています。いくつかのプロパティはヌルに設定され、いくつかのオブジェクトは削除されます。接続を削除してよろしいですか？");
				commonStrings.Add("Connections", "接続");
				commonStrings.Add("Constraints", "制約");
				commonStrings.Add("Conversion Wizard...", "変換ウィザード...");
				commonStrings.Add("Could not add join. Check that table names are specified for this node and its parent.", "結合を追加できません。このノードおよび親に対するテーブル名を指定しているか、チェックしてください。");
				commonStrings.Add("Could not connect to the database to retrieve tables and fields. Error: {0}", "テーブルとフィールドを取得するためにデータベースに接続できません。エラー： {0}");
				commonStrings.Add("Could not find information about help file in registry. Check that C1DataObjects is correctly installed.", "レジストリ内にヘルプファイルの情報が見つかりません。C1DataObjectsが正しくインストールされているかどうかチェックしてください。");
				// Both placeholders stay together as "{0} {1}", so a call with two arguments fills
				// the translated message in the same order.
				commonStrings.Add("Could not rename {0} {1}. Make sure the new name is unique.", "{0} {1}の名前を変更できません。新しい名前がユニークであるかどうか確認してください。");
				commonStrings.Add("Could not retrieve fields. Check Connection, DbTableName and SelectCommandText properties.", "フィールドを取得できません。接続、DbTableNameプロパティおよびSelectCommandTextプロパティを確認してください。");
				commonStrings.Add("Could not retrieve fields. Connection property not specified.", "フィールドを取得できません。Connectionプロパティが指定されていません。");
				commonStrings.Add("Could not retrieve fields. DbTableName property not specified.", "フィールドを取得できません。DbTableNameプロパティが指定されていません。");
				commonStrings.Add("Could not retrieve fields. Make sure that ConnectionString or ConnectionComponent is specified.", "フィールドを取得できません。ConnectionStringまたはConnectionComponentが指定されているかどうか確認してください。");
				commonStrings.Add("Could not retrieve fields. SelectCommandText property not specified.", "フィールドを取得できません。SelectCommandTextプロパティが指定されていません。");
				// The key ends with "\r\n" and the value does not. A lookup must pass the English
				// text with that line break included to find this entry.
				commonStrings.Add("Could not start Schema Designer. Error: \r\n", "スキーマデザイナを開始できません。");
				commonStrings.Add("Create Business Logic Components", "ビジネスロジック コンポーネントを生成");
				commonStrings.Add("Create DataAdapter", "データアダプタを生成");
				// The trailing space is part of the key, so only the text that includes the space
				// matches.
				commonStrings.Add("Data adapter type not found for connection type ", "接続の型に対するデータアダプタの型が見つかりません。");
				commonStrings.Add("Data Link dialog is not supported for ConnectionType=Custom. Type ConnectionString manually.", "ConnectionType=Customの場合、データリンク ダイアログはサポートされていません。ConnectionStringを手動で入力してください。");
				commonStrings.Add("Data Link Properties dialog already running.", "既に Data Link Properties ダイアログが開いています。");
				commonStrings.Add("DataAdapter for this table already exists. Do you want to create a new one?", "このテーブルに対するデータアダプタは既に存在します。新規に作成しますか？");
				commonStrings.Add("Database connection error. Check connection string, user name and password.", "データベース接続エラーです。接続文字列、ユーザー名およびパスワードを確認してください。");
				commonStrings.Add("Database contains no tables for this user.", "データベースには、このユーザーに対するテーブルが存在しません。");
				commonStrings.Add("Database structure import is not supported for ConnectionType=Custom.", "ConnectionType=Customの場合、データベース構造のインポートはサポートされません。");
				commonStrings.Add("Database table name is not specified for table {0}.", "{0}テーブルに対して、データベース テーブル名が指定されていません。");
				commonStrings.Add("Database Tables", "データベースのテーブル");
				commonStrings.Add("DataSet", "データセット");
				commonStrings.Add("DataSets", "データセット");
				commonStrings.Add("DB Table", "DBテーブル");
				commonStrings.Add("Design", "デザイン");
				commonStrings.Add("Do you really want to clear all existing schema objects before import? Press OK to continue or press Cancel and uncheck the 'Clear existing schema' checkbox to add new tables and relations to the existing schema.", "インポート前に既存のスキーマオブジェクトをすべてクリアしてもよろしいですか？続ける場合はOKをクリックしてください。既存のスキーマに新規テーブルとリレーションを追加する場合には、キャンセルをクリックして「既存スキーマをクリアする」チェックボックスのチェックをOFFにしてください。");
				// The two delete prompts differ in wording and in placeholder count, one with {0}
				// and one with {0} {1}. Each therefore has its own entry, and each expects its own
				// number of arguments.
				commonStrings.Add("Do you want to delete {0} objects(s)?", "{0}オブジェクトを削除してもよろしいですか？");
				commonStrings.Add("Do you want to delete {0} {1}?", "{0} {1}を削除してもよろしいですか？");
				commonStrings.Add("Do you want to retrieve fields for all Express Tables connected to this express connection?", "この Express コネクションに接続しているすべての Express テーブルからフィールドを取得しますか？");
				commonStrings.Add("Do you want to retrieve fields for all Express Tables connected to this express table?", "この Express コネクションに接続しているすべての Express テーブルからフィールドを取得しますか？");
				commonStrings.Add("Do you want to retrieve fields? All existing fields will be deleted.", "フィールドを取得しますか？既存フィールドはすべて削除されます。");
				commonStrings.Add("Do you want to save changes to {0}?", "{0}への変更を保存しますか？");
				commonStrings.Add("Edit Fields...", "フィールドの編集...");
				commonStrings.Add("Edit join", "結合の編集");
				commonStrings.Add("Edit Relations...", "リレーションの編集...");
				commonStrings.Add("Empty", "空値");
				commonStrings.Add("Error", "エラー");
				commonStrings.Add("Error loading schema from file. Additional information: {0}", "ファイルからのスキーマのロードエラー。追加情報：{0}");
				commonStrings.Add("Error saving schema to file. Additional information: {0}", "ファイルへのスキーマ保存エラー：追加情報：{0}");
				commonStrings.Add("Error. Schema was not saved in the component.", "エラー。スキーマはコンポーネントに保存されませんでした。");
				commonStrings.Add("Existing schema connection", "既存スキーマの接続です。");
				commonStrings.Add("Existing Table fields will be deleted. Continue?", "既存テーブルのフィールドが削除されます。処理を続けますか？");
				commonStrings.Add("Existing TableView fields will be deleted. Continue?", "既存のTableViewフィールドが削除されます。処理を続けますか？");
				commonStrings.Add("Field", "フィールド");
				commonStrings.Add("Field {0} is used in one or more relations. Some properties will be set to null and some objects will be removed. Do you want to delete the field?", "{0}フィールドがひとつ以上のリレーションで使われています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。フィールドを削除してよろしいですか？");
				commonStrings.Add("Fields", "フィールド");
				// "Fields", "Fields..." and the "Fields:" key in the field editor's table are
				// distinct keys, because the ellipsis and the colon are part of the matched text.
				commonStrings.Add("Fields...", "フィールド");
				commonStrings.Add("Finish", "完了");
				commonStrings.Add("Information", "情報");
				commonStrings.Add("Internal error (normally, you should not see this message): No underlying relation for one or more view relations.", "内部エラー（通常、このメッセージは表示されません）：ひとつ以上のビューのリレーションに対して基盤となるリレーションがありません。");
				commonStrings.Add("Invalid database table name", "不正なデータベース テーブル名");
				commonStrings.Add("Invalid join condition for table {0}.", "{0}テーブルに対する不正な結合条件");
				commonStrings.Add("Join Conditions", "結合条件");
				commonStrings.Add("Modified", "修正済み");
				commonStrings.Add("Next >", "次へ >");
				commonStrings.Add("No selected tables to import. Please select tables you want to import to schema.", "インポートするテーブルが選択されていません。スキーマにインポートするテーブルを選択してください。");
				commonStrings.Add("not connected", "接続していません");
				commonStrings.Add("One or more existing table fields are used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to proceed?", "ひとつ以上の既存テーブルのフィールドが、他のスキーマオブジェクトで使われています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。処理を続けますか？");
				commonStrings.Add("Operation aborted.", "操作が異常終了しました。");
				commonStrings.Add("Output", "出力");
				commonStrings.Add("Please select a C1DataExpress component to import from.", "インポート元の C1DataExpress コンポーネントを選択してください。");
				commonStrings.Add("Please select a schema connection.", "スキーマの接続を選択してください。");
				commonStrings.Add("Please select a table from the list.", "リストからテーブルを選択してください。");
				commonStrings.Add("Please select an ADO.NET DataSet component to import from.", "インポート元の ADO.NET DataSet コンポーネントを選択してください。");
				commonStrings.Add("Please select an ADO.NET schema (.XSD) file to import from.", "インポート元の ADO.NET スキーマ (.XSD) ファイルを選択してください。");
				commonStrings.Add("Please select at least one table in the new dataset.", "新規データセット内から少なくともひとつのテーブルを選択してください。");
				commonStrings.Add("Please select connection object.", "接続オブジェクトを選択してください。");
				commonStrings.Add("Please specify Connection.", "接続を指定してください。");
				commonStrings.Add("Please specify joins for relation {0}.", "{0}リレーションに対する結合を指定してください。");
				commonStrings.Add("Please specify Parent and Child tables for relation {0}.", "{0}リレーションに対する親と子テーブルを指定してください。");
				commonStrings.Add("Please specify path to the DataObjects DLL.", "DataObjects DLLへのパスを指定してください。");
				// The Japanese instruction names the buttons 「完了」 and 「キャンセル」, which are the
				// values this method gives for "Finish" and "Cancel".
				commonStrings.Add("Press Finish to add selected tables and fields to the schema. Press Cancel to exit.", "選択したテーブルとフィールドをスキーマに追加するには、「完了」をクリックしてください。終了するには「キャンセル」をクリックしてください。");
				commonStrings.Add("Press Next when you have selected all necessary tables and fields. Press Cancel to exit.", "必要なすべてのテーブルとフィールドを選択したら「次へ」を、キャンセルする場合には「キャンセル」をクリックしてください。");
				commonStrings.Add("Preview data", "データのプレビュー");
				commonStrings.Add("Relation", "リレーション");
				commonStrings.Add("Relation {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the relation?", "{0}リレーションは、他のスキーマオブジェクト内で使われています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。リレーションを削除しますか？");
				commonStrings.Add("Relations", "リレーション");
				commonStrings.Add("Remove", "削除");
				// Three retrieve captions can coexist because their keys differ by wording or by
				// case: "Retrieve all fields", "Retrieve fields" and "Retrieve Fields".
				commonStrings.Add("Retrieve all fields", "すべてのフィールドを取得");
				commonStrings.Add("Retrieve fields", "フィールドを取得");
				commonStrings.Add("Retrieve Fields", "フィールドの取得");
				commonStrings.Add("Save Export XML Schema...", "エクスポートする XML スキーマを保存...");
				commonStrings.Add("Save schema to a file", "スキーマをファイルに保存");
				commonStrings.Add("Save schema...", "スキーマを保存...");
				commonStrings.Add("Schema", "スキーマ");
				commonStrings.Add("Schema Connection:", "スキーマの接続:");
				commonStrings.Add("Schema Designer", "スキーマデザイナ");
				commonStrings.Add("Schema Designer is already running", "スキーマデザイナは、既に実行しています。");
				commonStrings.Add("Schema verification failed. Using this schema may cause errors. Save anyway?", "スキーマの検証に失敗しました。このスキーマを使用するとエラーが発生します。保存を実行しますか？");
				commonStrings.Add("Simple Table", "シンプルテーブル");
				commonStrings.Add("Simple Tables", "単純テーブル");
				commonStrings.Add("SQL fields", "SQLフィールド");
				commonStrings.Add("Table", "テーブル");
				commonStrings.Add("Table property is not specified.", "Tableプロパティが指定されていません。");
				commonStrings.Add("Table view", "テーブルビュー");
				commonStrings.Add("Table view field", "テーブルビューのフィールド");
				commonStrings.Add("Table {0} does not have joins connecting it to its parent.", "{0}テーブルには、親に接続する結合がありません。");
				commonStrings.Add("Table {0} is used in other schema objects. Some properties will be set to null and some objects will be removed. Do you want to delete the table?", "Table {0}が他のスキーマオブジェクトで使用されています。あるプロパティはヌルに設定され、あるオブジェクトは削除されます。テーブルを削除しますか？");
				commonStrings.Add("TableField", "TableField");
				commonStrings.Add("Tables", "テーブル");
				commonStrings.Add("This property cannot be changed while Schema Designer is open.", "このプロパティを、スキーマデザイナが開いている間は変更することができません。");
				commonStrings.Add("unnamed connection", "接続名不明");
				commonStrings.Add("Untitled", "タイトルなし");
				commonStrings.Add("Use new connection string", "新規接続文字列を使用");
				commonStrings.Add("View", "ビュー");
				commonStrings.Add("View relations", "ビューのリレーション");
				commonStrings.Add("ViewRelation", "ViewRelation");
				commonStrings.Add("Views", "ビュー");
				commonStrings.Add("Warning: All existing fields will be deleted. Proceed?", "警告：すべての既存フィールドが削除されます。よろしいですか？");
				commonStrings.Add("Warning: Connection String is empty. If you decide to continue, you can specify connection properties later in the Schema Designer.", "警告: 接続文字列が設定されていません。このまま続ける場合、後にスキーマデザイナ内で接続プロパティを指定することは可能です。");
				commonStrings.Add("You need to check at least one category of objects for import to proceed.", "インポートを続けるために、少なくとも1つのカテゴリのオブジェクトをチェックする必要があります。");
				// From here on, each form or control gets a new Hashtable created in this call.
				// Common words such as "OK" and "Cancel" can therefore be added once per table
				// without colliding. These tables stay local until they are attached to
				// formStrings at the end.
				Hashtable addFieldsStrings = new Hashtable();
				addFieldsStrings.Add("Add fields", "フィールドの追加");
				addFieldsStrings.Add("Cancel", "キャンセル");
				addFieldsStrings.Add("Database Fields:", "データベースのフィールド：");
				addFieldsStrings.Add("Field name", "フィールド名");
				addFieldsStrings.Add("OK", "OK");
				addFieldsStrings.Add("Type", "型");
				// Symbol keys such as "=" map to themselves, so this caption also has an entry in
				// the join dialog's table.
				Hashtable addJoinStrings = new Hashtable();
				addJoinStrings.Add("=", "=");
				addJoinStrings.Add("Add new join", "新規結合の追加");
				addJoinStrings.Add("Cancel", "キャンセル");
				addJoinStrings.Add("Child field:", "子のフィールド：");
				addJoinStrings.Add("OK", "OK");
				addJoinStrings.Add("Parent field:", "親のフィールド：");
				Hashtable addTableStrings = new Hashtable();
				addTableStrings.Add("Add table", "テーブルの追加");
				addTableStrings.Add("Cancel", "キャンセル");
				addTableStrings.Add("OK", "OK");
				addTableStrings.Add("using many-to-one (M-1) relation", "多対１ (M-1) のリレーションを使用");
				addTableStrings.Add("using one-to-many (1-M) relation", "１対多 (1-M) のリレーションを使用");
				Hashtable bdpConnectionEditorStrings = new Hashtable();
				bdpConnectionEditorStrings.Add("Add", "追加");
				bdpConnectionEditorStrings.Add("Alphabetic", "アルファベット");
				bdpConnectionEditorStrings.Add("BDP Connections Editor", "BDP接続エディタ");
				bdpConnectionEditorStrings.Add("Cancel", "キャンセル");
				bdpConnectionEditorStrings.Add("Categorized", "項目別");
				// In Windows Forms text an ampersand marks the keyboard access key. The Japanese
				// value keeps the same letter as a trailing "(&S)", so the shortcut stays on S.
				bdpConnectionEditorStrings.Add("Connection &Settings:", "接続の設定(&S)：");
				bdpConnectionEditorStrings.Add("New connection", "新規接続");
				bdpConnectionEditorStrings.Add("OK", "OK");
				bdpConnectionEditorStrings.Add("Property Pages", "プロパティ ページ");
				// This key looks like a default control name and maps to itself, so the text stays
				// unchanged under Japanese.
				bdpConnectionEditorStrings.Add("propertyGrid1", "propertyGrid1");
				bdpConnectionEditorStrings.Add("Remove", "削除");
				bdpConnectionEditorStrings.Add("Remove connection", "接続の削除");
				bdpConnectionEditorStrings.Add("Rename", "名前の変更");
				bdpConnectionEditorStrings.Add("Save as default BDP connections on exit", "終了時に、BDP接続のデフォルトとして保存");
				bdpConnectionEditorStrings.Add("Test connection", "テスト接続");
				Hashtable businessLogicStrings = new Hashtable();
				businessLogicStrings.Add("Business Logic Events", "ビジネスロジック イベント");
				businessLogicStrings.Add("DataSets:", "データセット：");
				businessLogicStrings.Add("Tables:", "テーブル：");
				Hashtable fieldsEditorStrings = new Hashtable();
				// Access keys move to the end of the translated text: "&Calculated field" becomes
				// "計算フィールド(&C)" and "&DB field" becomes "DBフィールド(&D)". Each option therefore keeps
				// its C and D shortcut.
				fieldsEditorStrings.Add("&Calculated field", "計算フィールド(&C)");
				fieldsEditorStrings.Add("&DB field", "DBフィールド(&D)");
				fieldsEditorStrings.Add("Add calculated field", "計算フィールドの追加");
				fieldsEditorStrings.Add("Add DB field", "DBフィールドの追加");
				fieldsEditorStrings.Add("Add field", "フィールドの追加");
				fieldsEditorStrings.Add("Alphabetic", "アルファベット");
				fieldsEditorStrings.Add("Calculated", "計算済み");
				fieldsEditorStrings.Add("Cancel", "キャンセル");
				fieldsEditorStrings.Add("Categorized", "項目別");
				fieldsEditorStrings.Add("DB field name:", "DBフィールド名：");
				fieldsEditorStrings.Add("DB table name:", "DBテーブル名：");
				fieldsEditorStrings.Add("Fields", "フィールド");
				fieldsEditorStrings.Add("Fields:", "フィールド：");
				fieldsEditorStrings.Add("Move down", "下へ移動");
				fieldsEditorStrings.Add("Move up", "上へ移動");
				fieldsEditorStrings.Add("OK", "OK");
				fieldsEditorStrings.Add("Properties:", "プロパティ：");
				fieldsEditorStrings.Add("Property Pages", "プロパティ ページ");
				fieldsEditorStrings.Add("propertyGrid1", "propertyGrid1");
				fieldsEditorStrings.Add("Remove", "削除");
				fieldsEditorStrings.Add("Remove selected field", "選択したフィールドを削除");
				fieldsEditorStrings.Add("Retrieve fields", "フィールドの取得");
				// "Relations" is added here and also to commonStrings. Both Adds succeed because
				// the two keys live in different tables.
				Hashtable relationDesignerStrings = new Hashtable();
				relationDesignerStrings.Add("Add", "追加");
				relationDesignerStrings.Add("Add join", "結合の追加");
				relationDesignerStrings.Add("Cancel", "キャンセル");
				relationDesignerStrings.Add("Child:", "子：");
				relationDesignerStrings.Add("Delete rule:", "削除ルール：");
				relationDesignerStrings.Add("Edit selected join", "選択した結合を編集");
				relationDesignerStrings.Add("Enforce constraints", "制約の強制");
				relationDesignerStrings.Add("GetRowsEvent", "行イベントの取得");
				relationDesignerStrings.Add("Joins:", "結合：");
				relationDesignerStrings.Add("Master-detail", "マスター詳細");
				relationDesignerStrings.Add("Move down", "下へ移動");
				relationDesignerStrings.Add("Move up", "上へ移動");
				relationDesignerStrings.Add("Name:", "名前：");
				relationDesignerStrings.Add("OK", "OK");
				relationDesignerStrings.Add("Parent:", "親：");
				relationDesignerStrings.Add("Relations", "リレーション");
				relationDesignerStrings.Add("Relations:", "リレーション：");
				relationDesignerStrings.Add("Remove", "削除");
				relationDesignerStrings.Add("Remove selected join", "選択した結合を削除");
				relationDesignerStrings.Add("Update rule:", "更新ルール：");
				relationDesignerStrings.Add("using fields of:", "次のフィールドを使用：");
				Hashtable selectSqlEditorStrings = new Hashtable();
				selectSqlEditorStrings.Add("Cancel", "キャンセル");
				selectSqlEditorStrings.Add("OK", "OK");
				// The SQL fragment keeps its trailing space in both key and value, so this entry
				// returns the text unchanged, space included.
				selectSqlEditorStrings.Add("SELECT * FROM ", "SELECT * FROM ");
				selectSqlEditorStrings.Add("SelectCommandText property", "SelectCommandTextプロパティ");
				selectSqlEditorStrings.Add("SQL statement:", "SQL文：");
				// The "+" key maps to itself, like the other symbol keys, so the table designer's
				// table has an entry for it.
				Hashtable tableDesignerStrings = new Hashtable();
				tableDesignerStrings.Add("+", "+");
				tableDesignerStrings.Add("Add child table with many-to-one (M->1) relation", "子のテーブルに多対１(M->1)のリレーションを追加");
				tableDesignerStrings.Add("Add child table with one-to-many (1->M) relation", "子のテーブルに１対多(1->M)のリレーションを追加");
				tableDesignerStrings.Add("Add join", "結合の追加");
				tableDesignerStrings.Add("Add table", "テーブルの追加");
				tableDesignerStrings.Add("Cancel", "キャンセル");
				tableDesignerStrings.Add("Clear all", "すべてクリア");
				tableDesignerStrings.Add("Composite Table Editor", "複合テーブルエディタ");
				tableDesignerStrings.Add("Delete table", "テーブルの削除");
				tableDesignerStrings.Add("Edit selected join", "選択した結合を編集");
				// Here the access key sits inside the word, on the f of "En&force". The value
				// carries it as "(&F)", so the shortcut letter does not change.
				tableDesignerStrings.Add("En&force constraints for joins", "結合のための制約を強制(&F)");
				tableDesignerStrings.Add("Insert top-level table", "トップレベルのテーブルを挿入");
				tableDesignerStrings.Add("OK", "OK");
				tableDesignerStrings.Add("Remove selected join", "選択した結合を削除");
				tableDesignerStrings.Add("Remove selected table", "選択したテーブルを削除");
				// As above, the mid-word "&read" access key becomes a trailing "(&R)" in the
				// value, keeping R as the shortcut.
				tableDesignerStrings.Add("Selected table is &read only", "選択したテーブルは読み取り専用です(&R)");
				tableDesignerStrings.Add("Selected table is connected with parent using the following joins:", "選択したテーブルは、次の結合を用いて親と接続しています：");
				tableDesignerStrings.Add("Table structure:", "テーブルの構造：");
				// The tables from here on serve wizard pages whose names end in Ctrl instead of
				// Form. They are built the same way and attached under those names below.
				Hashtable adoNetImportStrings = new Hashtable();
				adoNetImportStrings.Add("Choose an ADO.NET DataSet:", "ADO.NET データセットを選択してください:");
				adoNetImportStrings.Add("Component", "コンポーネント");
				adoNetImportStrings.Add("Connection", "接続");
				adoNetImportStrings.Add("Connection is based on:", "接続のベース:");
				adoNetImportStrings.Add("Connection string:", "接続文字列");
				adoNetImportStrings.Add("Connection Type:", "接続のタイプ:");
				adoNetImportStrings.Add("Container", "コンテナ");
				adoNetImportStrings.Add("Existing ADO.NET connection", "既存の ADO.NET 接続");
				adoNetImportStrings.Add("New connection string", "新規接続文字列");
				adoNetImportStrings.Add("Type", "タイプ");
				adoNetImportStrings.Add("You need a Connection object in the schema, for bound tables. You can import database connection from an ADO.NET connection component, create a new connection or use a connection already existing in the schema.", "スキーマ内には、連結テーブルに対するConnection オブジェクトが必要です。ADO.NET 接続コンポーネントからデータベース接続をインポートし新規の接続を作成するか、またはスキーマ内の既存の接続を使うことができます。");
				Hashtable conversionStrings = new Hashtable();
				// "Next >" appears both here and in commonStrings, which is allowed because they
				// are separate tables. Both it and "< Back" keep their arrow characters in the
				// values.
				conversionStrings.Add("< Back", "< 戻る");
				conversionStrings.Add("C1DataObjects Conversion Wizard", "DataObjects 変換ウィザード");
				conversionStrings.Add("Cancel", "キャンセル");
				conversionStrings.Add("Close and open Schema Designer ", "閉じて、スキーマデザイナを開きます。");
				conversionStrings.Add("Conversion Wizard", "変換ウィザード");
				conversionStrings.Add("Next >", "次へ >");
				Hashtable conversionWelcomeStrings = new Hashtable();
				conversionWelcomeStrings.Add("Clear existing schema", "既存のスキーマをクリアします。");
				conversionWelcomeStrings.Add("Import from ADO.NET DataSet", "ADO.NET データセットからインポートします。");
				conversionWelcomeStrings.Add("Import from ADO.NET schema file", "ADO.NET スキーマファイルからインポートします。");
				conversionWelcomeStrings.Add("Import from C1DataExpress", "C1DataExpress からインポートします。");
				conversionWelcomeStrings.Add("Imports schema from an ADO.NET DataSet. This dataset must be located in a form open in the IDE.", "ADO.NET データセットからスキーマをインポートします。このデータセットはIDE上に開かれたフォーム内に存在していなければなりません。");
				conversionWelcomeStrings.Add("Imports schema from an ADO.NET schema file (.XSD).", "ADO.NET スキーマファイル (.XSD) からスキーマをインポートします。");
				conversionWelcomeStrings.Add("Imports schema from C1DataExpress components (C1ExpressTable, C1ExpressConnection).", "C1DataExpress コンポーネント (C1ExpressTable、C1ExpressConnection) からスキーマをインポートします。");
				// The two trailing spaces are part of this key, while the value has none. A lookup
				// must include both spaces to match.
				conversionWelcomeStrings.Add("This wizard allows you to import schema information from a schema file or from existing ADO.NET or C1DataExpress components.  ", "このウィザードは、スキーマファイル、または既存のADO.NET や C1DataExpress コンポーネントからスキーマ情報をインポートすることを可能にします。");
				Hashtable dbImportTablesStrings = new Hashtable();
				// The list-transfer symbols "<", "<<", ">" and ">>" map to themselves.
				dbImportTablesStrings.Add("<", "<");
				dbImportTablesStrings.Add("<<", "<<");
				dbImportTablesStrings.Add(">", ">");
				dbImportTablesStrings.Add(">>", ">>");
				dbImportTablesStrings.Add("Available tables:", "利用可能なテーブル：");
				dbImportTablesStrings.Add("Create relations from foreign key information", "外部キー情報からリレーションを生成します。");
				dbImportTablesStrings.Add("Create schema tables:", "スキーマテーブルの生成：");
				Hashtable expressImportStrings = new Hashtable();
				expressImportStrings.Add("Choose a C1ExpressTable or C1ExpressConnection component:", "C1ExpressTable または C1ExpressConnection コンポーネントを選択してください:");
				expressImportStrings.Add("Component name", "コンポーネント名");
				expressImportStrings.Add("Connection:", "接続:");
				expressImportStrings.Add("Container", "コンテナ");
				expressImportStrings.Add("Import connection from the selected C1DataExpress component", "選択したC1DataExpress コンポーネントから接続をインポートします。");
				expressImportStrings.Add("Type", "タイプ");
				expressImportStrings.Add("You can import schema from a C1ExpressConnection or from a standalone C1ExpressTable component not connected to a C1ExpressConnection.", "C1ExpressConnection から、またはC1ExpressConnection に接続していないC1ExpressTable コンポーネントからスキーマをインポートすることが可能です。");
				expressImportStrings.Add("You need a Connection object in the schema, for bound tables. You can either import connection from the C1DataExpress component or use a connection already existing in the schema.", "スキーマ内で、連結テーブルに対するConnection オブジェクトが必要です。C1DataExpress コンポーネントからインポートするか、またはスキーマ中の既存の接続を用いることができます。");
				Hashtable finishDbImportStrings = new Hashtable();
				finishDbImportStrings.Add("Connections", "接続");
				finishDbImportStrings.Add("DataSets", "データセット");
				finishDbImportStrings.Add("Relations", "リレーション");
				finishDbImportStrings.Add("Tables", "テーブル");
				finishDbImportStrings.Add("The following schema objects successfuly created:", "次のスキーマオブジェクトの生成に成功しました:");
				Hashtable xsdSchemaImportStrings = new Hashtable();
				xsdSchemaImportStrings.Add("Select an XSD file containing an ADO.NET DataSet schema:", "ADO.NET のデータセットスキーマを含むXSD ファイルを選択してください:");
				// The text is a file-dialog filter made of description|pattern pairs. The value
				// keeps both patterns, *.xsd and *.*, in the same places, so only the descriptions
				// change and the pair count stays at two.
				xsdSchemaImportStrings.Add("XSD files|*.xsd|All files|*.*", "XSD ファイル|*.xsd|すべてのファイル|*.*");
				// Each form table is stored by reference under its form name, which completes the
				// two-level lookup. For example, formStrings["AddFieldsForm"] gives the table
				// whose "Cancel" entry is "キャンセル". A form name already present in formStrings
				// would throw here, after commonStrings had been fully filled.
				formStrings.Add("AddFieldsForm", addFieldsStrings);
				formStrings.Add("AddJoinForm", addJoinStrings);
				formStrings.Add("AddTableForm", addTableStrings);
				formStrings.Add("BdpConnectionEditorForm", bdpConnectionEditorStrings);
				formStrings.Add("BusinessLogicForm", businessLogicStrings);
				formStrings.Add("FieldsEditorForm", fieldsEditorStrings);
				formStrings.Add("RelationDesignerForm", relationDesignerStrings);
				formStrings.Add("SelectSqlEditorForm", selectSqlEditorStrings);
				formStrings.Add("TableDesignerForm", tableDesignerStrings);
				formStrings.Add("AdoNetImportCtrl", adoNetImportStrings);
				formStrings.Add("ConversionForm", conversionStrings);
				formStrings.Add("ConversionWelcomeCtrl", conversionWelcomeStrings);
				formStrings.Add("DBImportTablesCtrl", dbImportTablesStrings);
				formStrings.Add("ExpressImportCtrl", expressImportStrings);
				formStrings.Add("FinishDbImportCtrl", finishDbImportStrings);
				// After this last Add, this call has put 16 names into formStrings, and each name
				// maps to a table created during the call.
				formStrings.Add("XsdSchemaImportCtrl", xsdSchemaImportStrings);
			}
		}
		
    }
}
