/*
 * Loads master-table rows into serializable objects and writes them back to SQLite as insert
 * statements. Each class's constructor copies only the columns the row actually contains,
 * converting numeric columns with int.Parse. Every class except mst_Version can be written in two
 * ways. InsertDatabase builds and runs a complete single-row insert. InsertValuesInit returns the
 * statement head and InsertValues returns one parenthesised tuple, so a caller can chain several
 * rows into one multi-row insert. Text values pass through SqlText.Escape before they are wrapped
 * in single quotes, and date columns are kept as raw text that properties parse on each read.
 */
using UnityEngine.Events;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace mst
{
    /// <summary>
    /// Shared quoting helper for every insert builder below; it handles only the quote character
    /// used to delimit SQL text literals.
    /// </summary>
    internal static class SqlText
    {
        /// <summary>
        /// Doubles each single quote so the value can sit between the surrounding '...' of a
        /// generated statement. For example, it's becomes it''s and is written as 'it''s'. No other
        /// character is changed.
        /// </summary>
        public static string Escape(string value)
        {
            // A null stays null, and C# concatenation turns it into nothing, so a missing text
            // field is written as '' (empty text) rather than SQL NULL.
            return value == null ? null : value.Replace("'", "''");
        }
    }

    /// <summary>
    /// One row of mst_navigator_words; its two date columns are private text exposed only through
    /// parsing properties.
    /// </summary>
    [Serializable]
    public class mst_NavigatorWords :MstBase
    {
        public int id;
        public int mst_navigator_id;
        public int words_type;
        public string words;
        public int place;
        public int content;
        public int target_mst_id;
        public int priority;
        public int recorder_count;
        /// <summary>
        /// Kept as the exact text read from the row, so InsertDatabase and InsertValues write back
        /// the same string. [SerializeField] lets Unity serialize these private fields even though
        /// they are not public.
        /// </summary>
        [SerializeField]
        private string start_datetime;
        [SerializeField]
        private string end_datetime;


        /// <summary>
        /// Each column is optional: a key missing from dr leaves the field at its default (0 or
        /// null). A present numeric column must hold integer text. "12" parses, but "", "1.5" or a
        /// value beyond the int range throws, which aborts construction partway.
        /// </summary>
        public mst_NavigatorWords(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("mst_navigator_id")) this.mst_navigator_id = int.Parse(dr["mst_navigator_id"].ToString());
            if(dr.ContainsKey("words_type")) this.words_type = int.Parse(dr["words_type"].ToString());
            if(dr.ContainsKey("words")) this.words = dr["words"].ToString();
            if(dr.ContainsKey("place")) this.place = int.Parse(dr["place"].ToString());
            if(dr.ContainsKey("content")) this.content = int.Parse(dr["content"].ToString());
            if(dr.ContainsKey("target_mst_id")) this.target_mst_id = int.Parse(dr["target_mst_id"].ToString());
            if(dr.ContainsKey("priority")) this.priority = int.Parse(dr["priority"].ToString());
            if(dr.ContainsKey("recorder_count")) this.recorder_count = int.Parse(dr["recorder_count"].ToString());
            if(dr.ContainsKey("start_datetime")) this.start_datetime = dr["start_datetime"].ToString();
            if(dr.ContainsKey("end_datetime")) this.end_datetime = dr["end_datetime"].ToString();
        }

        /// <summary>
        /// Parses on every read with no caching, using the current culture's date rules. If
        /// start_datetime was never set it is null, and DateTime.Parse throws instead of returning
        /// a default.
        /// </summary>
        public DateTime Start_datetime
        {
            get{ return DateTime.Parse( start_datetime );}
        }

        /// <summary>
        /// Same on-demand parse as Start_datetime. A caller comparing the two must expect either
        /// one to throw when its column was absent or malformed.
        /// </summary>
        public DateTime End_datetime
        {
            get{ return DateTime.Parse( end_datetime );}
        }


	    /// <summary>
	    /// The column list and the value list must stay in the same order. Integers are written
	    /// bare, while words and both dates are escaped and quoted. Returns the bool reported by
	    /// SqliteManager.ExecuteNonQuery, and this class adds no checks of its own.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_navigator_words (\n" + 
            "id, mst_navigator_id, words_type, words, place, content, target_mst_id, priority, recorder_count, start_datetime, end_datetime)\n" + 
            "values(\n" + 
            id + ", " + mst_navigator_id + ", " + words_type + ", '" + SqlText.Escape(words) + "', " + place + ", " + content + ", " + target_mst_id + ", " + priority + ", " + recorder_count + ", '" + SqlText.Escape(start_datetime) + "', '" + SqlText.Escape(end_datetime) + "')";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

            /// <summary>
            /// Ends at "values" with no tuple. The caller must append one or more InsertValues
            /// results, comma-separated, to form a valid statement.
            /// </summary>
            public override string InsertValuesInit()
        {
            return "insert into mst_navigator_words (id, mst_navigator_id, words_type, words, place, content, target_mst_id, priority, recorder_count, start_datetime, end_datetime) values";
        }

        /// <summary>
        /// Its field order must match the column list in InsertValuesInit. Otherwise values land in
        /// the wrong columns, or the row count and column count disagree and the statement fails.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", " + mst_navigator_id + ", " + words_type + ", '" + SqlText.Escape(words) + "', " + place + ", " + content + ", " + target_mst_id + ", " + priority + ", " + recorder_count + ", '" + SqlText.Escape(start_datetime) + "', '" + SqlText.Escape(end_datetime) + "')";    
        }
    }

    /// <summary>
    /// One row of mst_organization: a set of integer stats plus name and description text.
    /// </summary>
    [Serializable]
    public class mst_Organization :MstBase
    {
        public int id;
        public string name;
        public string name_short;
        public int hp;
        public int str;
        public int vit;
        public int dex;
        public int pie;
        public int agi;
        /// <summary>
        /// The @ prefix is needed because int is a C# keyword. The row key and SQL column are both
        /// plain "int".
        /// </summary>
        public int @int;
        public int luk;
        public string specific_name;
        public int specific_effect_id;
        public string description;


        public mst_Organization(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("name")) this.name = dr["name"].ToString();
            if(dr.ContainsKey("name_short")) this.name_short = dr["name_short"].ToString();
            if(dr.ContainsKey("hp")) this.hp = int.Parse(dr["hp"].ToString());
            if(dr.ContainsKey("str")) this.str = int.Parse(dr["str"].ToString());
            if(dr.ContainsKey("vit")) this.vit = int.Parse(dr["vit"].ToString());
            if(dr.ContainsKey("dex")) this.dex = int.Parse(dr["dex"].ToString());
            if(dr.ContainsKey("pie")) this.pie = int.Parse(dr["pie"].ToString());
            if(dr.ContainsKey("agi")) this.agi = int.Parse(dr["agi"].ToString());
            if(dr.ContainsKey("int")) this.@int = int.Parse(dr["int"].ToString());
            if(dr.ContainsKey("luk")) this.luk = int.Parse(dr["luk"].ToString());
            if(dr.ContainsKey("specific_name")) this.specific_name = dr["specific_name"].ToString();
            if(dr.ContainsKey("specific_effect_id")) this.specific_effect_id = int.Parse(dr["specific_effect_id"].ToString());
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
        }

        

	    /// <summary>
	    /// Writes four text columns, each escaped, and ten integers. The int column appears
	    /// unquoted in the column list exactly as in InsertValuesInit.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_organization (\n" + 
            "id, name, name_short, hp, str, vit, dex, pie, agi, int, luk, specific_name, specific_effect_id, description)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(name_short) + "', " + hp + ", " + str + ", " + vit + ", " + dex + ", " + pie + ", " + agi + ", " + @int + ", " + luk + ", '" + SqlText.Escape(specific_name) + "', " + specific_effect_id + ", '" + SqlText.Escape(description) + "')";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

            /// <summary>
            /// Head for batched inserts into mst_organization; pair it only with this class's
            /// InsertValues so the fourteen columns line up.
            /// </summary>
            public override string InsertValuesInit()
        {
            return "insert into mst_organization (id, name, name_short, hp, str, vit, dex, pie, agi, int, luk, specific_name, specific_effect_id, description) values";
        }

        /// <summary>
        /// The text columns are name, name_short, specific_name and description. A null in any of
        /// them is written as '' by concatenation.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(name_short) + "', " + hp + ", " + str + ", " + vit + ", " + dex + ", " + pie + ", " + agi + ", " + @int + ", " + luk + ", '" + SqlText.Escape(specific_name) + "', " + specific_effect_id + ", '" + SqlText.Escape(description) + "')";    
        }
    }

    /// <summary>
    /// One row of mst_portable, with two price columns and a text unit alongside value.
    /// </summary>
    [Serializable]
    public class mst_Portable :MstBase
    {
        public int id;
        public int group_id;
        public int class_id;
        public string description;
        public int value;
        public string unit;
        public int price_rg;
        public int price_adventure_point;
        
        /// <summary>
        /// Only description and unit are read as text. Every other column goes through int.Parse,
        /// so they must hold whole numbers.
        /// </summary>
        public mst_Portable(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("group_id")) this.group_id = int.Parse(dr["group_id"].ToString());
            if(dr.ContainsKey("class_id")) this.class_id = int.Parse(dr["class_id"].ToString());
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
            if(dr.ContainsKey("value")) this.value = int.Parse(dr["value"].ToString());
            if(dr.ContainsKey("unit")) this.unit = dr["unit"].ToString();
            if(dr.ContainsKey("price_rg")) this.price_rg = int.Parse(dr["price_rg"].ToString());
            if(dr.ContainsKey("price_adventure_point")) this.price_adventure_point = int.Parse(dr["price_adventure_point"].ToString());
        }

	    /// <summary>
	    /// A single-row insert with eight columns; escaping applies to description and unit only.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_portable (\n" + 
            "id, group_id, class_id, description, value, unit, price_rg, price_adventure_point)\n" + 
            "values(\n" + 
            id + ", " + group_id + ", " + class_id + ", '" + SqlText.Escape(description) + "', " + value + ", '" + SqlText.Escape(unit) + "', " + price_rg + ", " + price_adventure_point + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batching mst_portable rows with InsertValues.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_portable (id, group_id, class_id, description, value, unit, price_rg, price_adventure_point) values";
        }

        /// <summary>
        /// Produces one tuple such as (1, 2, 3, 'desc', 10, 'pcs', 100, 0) for appending after
        /// InsertValuesInit.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", " + group_id + ", " + class_id + ", '" + SqlText.Escape(description) + "', " + value + ", '" + SqlText.Escape(unit) + "', " + price_rg + ", " + price_adventure_point + ")";    
        }
    }

    /// <summary>
    /// One row of mst_product.
    /// </summary>
    [Serializable]
    public class mst_Product :MstBase
    {
        public int id;
        public string set_name;
        public int device_type;
        public int price;
        public int charge_rg;
        public int free_rg;
        public int adventure_point;
        public string description;
        /// <summary>
        /// Read and written as text, unlike the integer id columns, so it is quoted and escaped on
        /// insert.
        /// </summary>
        public string product_id;
        public int app_tizer_id;
        
        /// <summary>
        /// set_name, description and product_id are copied as text, and the remaining seven columns
        /// are parsed as integers.
        /// </summary>
        public mst_Product(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("set_name")) this.set_name = dr["set_name"].ToString();
            if(dr.ContainsKey("device_type")) this.device_type = int.Parse(dr["device_type"].ToString());
            if(dr.ContainsKey("price")) this.price = int.Parse(dr["price"].ToString());
            if(dr.ContainsKey("charge_rg")) this.charge_rg = int.Parse(dr["charge_rg"].ToString());
            if(dr.ContainsKey("free_rg")) this.free_rg = int.Parse(dr["free_rg"].ToString());
            if(dr.ContainsKey("adventure_point")) this.adventure_point = int.Parse(dr["adventure_point"].ToString());
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
            if(dr.ContainsKey("product_id")) this.product_id = dr["product_id"].ToString();
            if(dr.ContainsKey("app_tizer_id")) this.app_tizer_id = int.Parse(dr["app_tizer_id"].ToString());
        }

	    /// <summary>
	    /// Values follow the same ten-column order as InsertValuesInit. Missing text fields become
	    /// '' through the null-concatenation rule.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_product (\n" + 
            "id, set_name, device_type, price, charge_rg, free_rg, adventure_point, description, product_id, app_tizer_id)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(set_name) + "', " + device_type + ", " + price + ", " + charge_rg + ", " + free_rg + "," + adventure_point + ", '" + SqlText.Escape(description) + "', '" + SqlText.Escape(product_id) + "', " + app_tizer_id + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_product inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_product (id, set_name, device_type, price, charge_rg, free_rg, adventure_point, description, product_id, app_tizer_id) values";
        }

        /// <summary>
        /// Emits the same values as InsertDatabase, as a bare tuple for chaining.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(set_name) + "', " + device_type + ", " + price + ", " + charge_rg + ", " + free_rg + ", " + adventure_point + ", '" + SqlText.Escape(description) + "', '" + SqlText.Escape(product_id) + "', " + app_tizer_id + ")";    
        }
    }

    /// <summary>
    /// One row of mst_quest: three text columns and two integers.
    /// </summary>
    [Serializable]
    public class mst_Quest :MstBase
    {
        public int id;
        public string title;
        public string description;
        public string reward_text;
        public int open_type;
        public int icon;
        
        /// <summary>
        /// title, description and reward_text are kept as text, while open_type and icon must parse
        /// as integers.
        /// </summary>
        public mst_Quest(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("title")) this.title = dr["title"].ToString();
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
            if(dr.ContainsKey("reward_text")) this.reward_text = dr["reward_text"].ToString();
            if(dr.ContainsKey("open_type")) this.open_type = int.Parse(dr["open_type"].ToString());
            if(dr.ContainsKey("icon")) this.icon = int.Parse(dr["icon"].ToString());
        }

	    /// <summary>
	    /// Three escaped text literals come before the two integers.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_quest (\n" + 
            "id, title, description, reward_text, open_type, icon)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(title) + "', '" + SqlText.Escape(description) + "', '" + SqlText.Escape(reward_text) + "'," + open_type + ", " + icon + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_quest inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_quest (id, title, description, reward_text, open_type, icon) values";
        }

        /// <summary>
        /// The quote-escaping matters most here because free text such as description is likely to
        /// contain apostrophes.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(title) + "', '" + SqlText.Escape(description) + "', '" + SqlText.Escape(reward_text) + "'," + open_type + ", " + icon + ")";    
        }
    }

    /// <summary>
    /// One row of mst_revival; every column is an integer.
    /// </summary>
    [Serializable]
    public class mst_Revival :MstBase
    {
        public int id;
        public int type;
        public int min;
        public int max;
        public int value;
        
        /// <summary>
        /// All five columns go through int.Parse, so any present column with non-integer text
        /// throws.
        /// </summary>
        public mst_Revival(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("type")) this.type = int.Parse(dr["type"].ToString());
            if(dr.ContainsKey("min")) this.min = int.Parse(dr["min"].ToString());
            if(dr.ContainsKey("max")) this.max = int.Parse(dr["max"].ToString());
            if(dr.ContainsKey("value")) this.value = int.Parse(dr["value"].ToString());
        }

	    /// <summary>
	    /// No escaping is needed because every value is an int written as digits. Values follow the
	    /// same five-column order as the column list.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_revival (\n" + 
            "id, type, min, max, value)\n" + 
            "values(\n" + 
            id + ", " + type + ", " + min + ", " + max + ", " + value + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_revival inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_revival (id, type, min, max, value) values";
        }

        /// <summary>
        /// For example, id 3, type 1, min 0, max 10 and value 5 produce "(3, 1, 0, 10, 5)".
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", " + type + ", " + min + ", " + max + ", " + value + ")";    
        }
    }

    /// <summary>
    /// One row of mst_royal_shop. Like mst_NavigatorWords, it keeps its dates as private text
    /// behind parsing properties.
    /// </summary>
    [Serializable]
    public class mst_RoyalShop :MstBase
    {
        public int id;
        public string set_name;
        /// <summary>
        /// Raw date text, serialized by Unity through [SerializeField] and written back unchanged
        /// on insert.
        /// </summary>
        [SerializeField]
        private string start_datetime;
        [SerializeField]
        private string end_datetime;
        public int mst_id;
        public int quantity;
        public int price_rg;
        public string description;
        public int category;
        public int adventure_point_flg;
        public int stock;
        public int sort;
        public int icon;
        
        /// <summary>
        /// Two of the thirteen columns are dates copied as text with no validation. A malformed
        /// date only surfaces later, when a property parses it.
        /// </summary>
        public mst_RoyalShop(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("set_name")) this.set_name = dr["set_name"].ToString();
            if(dr.ContainsKey("start_datetime")) this.start_datetime = dr["start_datetime"].ToString();
            if(dr.ContainsKey("end_datetime")) this.end_datetime = dr["end_datetime"].ToString();
            if(dr.ContainsKey("mst_id")) this.mst_id = int.Parse(dr["mst_id"].ToString());
            if(dr.ContainsKey("quantity")) this.quantity = int.Parse(dr["quantity"].ToString());
            if(dr.ContainsKey("price_rg")) this.price_rg = int.Parse(dr["price_rg"].ToString());
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
            if(dr.ContainsKey("category")) this.category = int.Parse(dr["category"].ToString());
            if(dr.ContainsKey("adventure_point_flg")) this.adventure_point_flg = int.Parse(dr["adventure_point_flg"].ToString());
            if(dr.ContainsKey("stock")) this.stock = int.Parse(dr["stock"].ToString());
            if(dr.ContainsKey("sort")) this.sort = int.Parse(dr["sort"].ToString());
            if(dr.ContainsKey("icon")) this.icon = int.Parse(dr["icon"].ToString());
        }

        /// <summary>
        /// Parses start_datetime on every read. It throws if the column was absent (null) or
        /// unparseable.
        /// </summary>
        public DateTime Start_datetime
        {
            get{ return DateTime.Parse( start_datetime );}
        }

        /// <summary>
        /// Parses end_datetime the same way, with the same exceptions as Start_datetime.
        /// </summary>
        public DateTime End_datetime
        {
            get{ return DateTime.Parse( end_datetime );}
        }


	    /// <summary>
	    /// set_name, both dates and description are escaped and quoted, and the nine integer
	    /// columns are written bare.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_royal_shop (\n" + 
            "id, set_name, start_datetime, end_datetime, mst_id, quantity, price_rg, description, category, adventure_point_flg, stock, sort, icon)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(set_name) + "', '" + SqlText.Escape(start_datetime) + "', '" + SqlText.Escape(end_datetime) + "', " + mst_id + ", " + quantity + ", " + price_rg + ", '" + SqlText.Escape(description) + "', " + category + ", " + adventure_point_flg + ", " + stock + ", " + sort + ", " + icon + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

            /// <summary>
            /// Head for batched mst_royal_shop inserts; the column order must match InsertValues.
            /// </summary>
            public override string InsertValuesInit()
        {
            return "insert into mst_royal_shop (id, set_name, start_datetime, end_datetime, mst_id, quantity, price_rg, description, category, adventure_point_flg, stock, sort, icon) values";
        }

        /// <summary>
        /// Writes the date strings exactly as stored, so batching preserves whatever format the
        /// source row used.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(set_name) + "', '" + SqlText.Escape(start_datetime) + "', '" + SqlText.Escape(end_datetime) + "', " + mst_id + ", " + quantity + ", " + price_rg + ", '" + SqlText.Escape(description) + "', " + category + ", " + adventure_point_flg + ", " + stock + ", " + sort + ", " + icon + ")";    
        }
    }

    /// <summary>
    /// One row of mst_seed.
    /// </summary>
    [Serializable]
    public class mst_Seed :MstBase
    {
        public int id;
        public string name;
        public string description;
        public int success_percent;
        
        /// <summary>
        /// Two text columns, with id and success_percent parsed as integers.
        /// </summary>
        public mst_Seed(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("name")) this.name = dr["name"].ToString();
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
            if(dr.ContainsKey("success_percent")) this.success_percent = int.Parse(dr["success_percent"].ToString());
        }

	    /// <summary>
	    /// Single-row insert; name and description are escaped.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_seed (\n" + 
            "id, name, description, success_percent)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(description) + "', " + success_percent + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_seed inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_seed (id, name, description, success_percent) values";
        }

        /// <summary>
        /// For example, id 1, name it's, description x and success_percent 50 give "(1, 'it''s',
        /// 'x', 50)".
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(description) + "', " + success_percent + ")";    
        }
    }

    /// <summary>
    /// One row of mst_soul_forget, with four integer columns.
    /// </summary>
    [Serializable]
    public class mst_SoulForget :MstBase
    {
        public int id;
        public int rare;
        public int success_percent;
        public int game_coin;
        
        public mst_SoulForget(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("rare")) this.rare = int.Parse(dr["rare"].ToString());
            if(dr.ContainsKey("success_percent")) this.success_percent = int.Parse(dr["success_percent"].ToString());
            if(dr.ContainsKey("game_coin")) this.game_coin = int.Parse(dr["game_coin"].ToString());
        }

	    /// <summary>
	    /// All values are integers, so the statement carries no quoted literals.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_soul_forget (\n" + 
            "id, rare, success_percent, game_coin)\n" + 
            "values(\n" + 
            id + ", " + rare + ", " + success_percent + ", " + game_coin + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_soul_forget inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_soul_forget (id, rare, success_percent, game_coin) values";
        }

        /// <summary>
        /// Produces a tuple such as (1, 2, 80, 500) in the column order of InsertValuesInit.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", " + rare + ", " + success_percent + ", " + game_coin + ")";    
        }
    }

    /// <summary>
    /// One row of mst_soul_learn, with three integer columns.
    /// </summary>
    [Serializable]
    public class mst_SoulLearn :MstBase
    {
        public int id;
        public int rank;
        public int success_percent;
        
        /// <summary>
        /// Each of the three columns is optional and is parsed as an integer if present.
        /// </summary>
        public mst_SoulLearn(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("rank")) this.rank = int.Parse(dr["rank"].ToString());
            if(dr.ContainsKey("success_percent")) this.success_percent = int.Parse(dr["success_percent"].ToString());
        }

	    /// <summary>
	    /// Single-row insert of three integers.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_soul_learn (\n" + 
            "id, rank, success_percent)\n" + 
            "values(\n" + 
            id + ", " + rank + ", " + success_percent + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_soul_learn inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_soul_learn (id, rank, success_percent) values";
        }

        /// <summary>
        /// Tuple matching the three columns of InsertValuesInit, for example "(1, 2, 50)".
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", " + rank + ", " + success_percent + ")";    
        }
    }

    /// <summary>
    /// One row of mst_summon_series. Its date columns are named start_date and end_date rather than
    /// *_datetime.
    /// </summary>
    [Serializable]
    public class mst_SummonSeries :MstBase
    {
        public int id;
        public string name;
        /// <summary>
        /// Private raw date text, serialized via [SerializeField] and parsed only by Start_date and
        /// End_date.
        /// </summary>
        [SerializeField]
        private string start_date;
        [SerializeField]
        private string end_date;
        public int use_point;
        public int pay_type;
        public int play_count;
        public int special_regulation;
        public int mst_ticket_id;
        public int use_ticket_count;
        public string image_name;
        public int image_index;
        public int bonus_play_count;
        public int bonus_ticket_id;
        public int bonus_ticket_count;
        
        /// <summary>
        /// name, both dates and image_name are copied as text, and the other eleven columns are
        /// parsed as integers.
        /// </summary>
        public mst_SummonSeries(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("name")) this.name = dr["name"].ToString();
            if(dr.ContainsKey("start_date")) this.start_date = dr["start_date"].ToString();
            if(dr.ContainsKey("end_date")) this.end_date = dr["end_date"].ToString();
            if(dr.ContainsKey("use_point")) this.use_point = int.Parse(dr["use_point"].ToString());
            if(dr.ContainsKey("pay_type")) this.pay_type = int.Parse(dr["pay_type"].ToString());
            if(dr.ContainsKey("play_count")) this.play_count = int.Parse(dr["play_count"].ToString());
            if(dr.ContainsKey("special_regulation")) this.special_regulation = int.Parse(dr["special_regulation"].ToString());
            if(dr.ContainsKey("mst_ticket_id")) this.mst_ticket_id = int.Parse(dr["mst_ticket_id"].ToString());
            if(dr.ContainsKey("use_ticket_count")) this.use_ticket_count = int.Parse(dr["use_ticket_count"].ToString());
            if(dr.ContainsKey("image_name")) this.image_name = dr["image_name"].ToString();
            if(dr.ContainsKey("image_index")) this.image_index = int.Parse(dr["image_index"].ToString());
            if(dr.ContainsKey("bonus_play_count")) this.bonus_play_count = int.Parse(dr["bonus_play_count"].ToString());
            if(dr.ContainsKey("bonus_ticket_id")) this.bonus_ticket_id = int.Parse(dr["bonus_ticket_id"].ToString());
            if(dr.ContainsKey("bonus_ticket_count")) this.bonus_ticket_count = int.Parse(dr["bonus_ticket_count"].ToString());
        }

        /// <summary>
        /// Parses start_date on every read. If that column was absent it is null, and the parse
        /// throws.
        /// </summary>
        public DateTime Start_date
        {
            get{ return DateTime.Parse( start_date );}
        }

        /// <summary>
        /// Parses end_date with the same rules as Start_date.
        /// </summary>
        public DateTime End_date
        {
            get{ return DateTime.Parse( end_date );}
        }


	    /// <summary>
	    /// Fifteen columns. name, start_date, end_date and image_name are escaped and quoted, and
	    /// the rest are written as bare integers.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_summon_series (\n" + 
            "id, name, start_date, end_date, use_point, pay_type, play_count, special_regulation, mst_ticket_id, use_ticket_count, image_name, image_index, bonus_play_count, bonus_ticket_id, bonus_ticket_count)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(start_date) + "', '" + SqlText.Escape(end_date) + "', " + use_point + ", " + pay_type + ", " + play_count + ", " + special_regulation + ", " + mst_ticket_id + ", " + use_ticket_count + ", '" + SqlText.Escape(image_name) + "', " + image_index + ", " + bonus_play_count + ", " + bonus_ticket_id + ", " + bonus_ticket_count + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

            /// <summary>
            /// Head for batched mst_summon_series inserts.
            /// </summary>
            public override string InsertValuesInit()
        {
            return "insert into mst_summon_series (id, name, start_date, end_date, use_point, pay_type, play_count, special_regulation, mst_ticket_id, use_ticket_count, image_name, image_index, bonus_play_count, bonus_ticket_id, bonus_ticket_count) values";
        }

        /// <summary>
        /// Must list the same fifteen values in the same order as InsertValuesInit.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(start_date) + "', '" + SqlText.Escape(end_date) + "', " + use_point + ", " + pay_type + ", " + play_count + ", " + special_regulation + ", " + mst_ticket_id + ", " + use_ticket_count + ", '" + SqlText.Escape(image_name) + "', " + image_index + ", " + bonus_play_count + ", " + bonus_ticket_id + ", " + bonus_ticket_count + ")";    
        }
    }

    /// <summary>
    /// One row of mst_thought: an id and three text columns.
    /// </summary>
    [Serializable]
    public class mst_Thought :MstBase
    {
        public int id;
        public string name;
        public string kana;
        public string description;
        
        /// <summary>
        /// Only id is numeric. name, kana and description are copied as text, whatever their
        /// content.
        /// </summary>
        public mst_Thought(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("name")) this.name = dr["name"].ToString();
            if(dr.ContainsKey("kana")) this.kana = dr["kana"].ToString();
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
        }

	    /// <summary>
	    /// Three escaped text literals follow the id.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_thought (\n" + 
            "id, name, kana, description)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(kana) + "', '" + SqlText.Escape(description) + "')";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_thought inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_thought (id, name, kana, description) values";
        }

        /// <summary>
        /// A null name, kana or description becomes '' in this tuple.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(kana) + "', '" + SqlText.Escape(description) + "')";    
        }
    }

    /// <summary>
    /// One row of mst_ticket.
    /// </summary>
    [Serializable]
    public class mst_Ticket :MstBase
    {
        public int id;
        public string name;
        /// <summary>
        /// [NonSerialized] excludes description from serialization, but it is still filled from the
        /// row and written by the inserts. It starts as string.Empty, so a row without the column
        /// inserts ''.
        /// </summary>
        [NonSerialized]
        public string description = string.Empty;        
        
        /// <summary>
        /// description is overwritten only when dr has that key; otherwise it keeps its
        /// empty-string initial value.
        /// </summary>
        public mst_Ticket(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("name")) this.name = dr["name"].ToString();
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
        }

	    /// <summary>
	    /// Single-row insert of id, name and description, with both text values escaped.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_ticket (\n" + 
            "id, name, description)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(description) + "')";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_ticket inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_ticket (id, name, description) values";
        }

        /// <summary>
        /// Tuple in the same three-column order as InsertValuesInit.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(name) + "', '" + SqlText.Escape(description) + "')";    
        }
    }

    /// <summary>
    /// One row of mst_training, with nine integer columns.
    /// </summary>
    [Serializable]
    public class mst_Training :MstBase
    {
        public int id;
        public int training;
        public int success_percent;
        public int offense;
        public int defense;
        public int magic_offense;
        public int magic_defense;
        public int game_coin_1;
        public int game_coin_2;
        
        /// <summary>
        /// Every column is parsed as an integer. Any absent column stays 0 and is still written as
        /// 0 on insert.
        /// </summary>
        public mst_Training(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("training")) this.training = int.Parse(dr["training"].ToString());
            if(dr.ContainsKey("success_percent")) this.success_percent = int.Parse(dr["success_percent"].ToString());
            if(dr.ContainsKey("offense")) this.offense = int.Parse(dr["offense"].ToString());
            if(dr.ContainsKey("defense")) this.defense = int.Parse(dr["defense"].ToString());
            if(dr.ContainsKey("magic_offense")) this.magic_offense = int.Parse(dr["magic_offense"].ToString());
            if(dr.ContainsKey("magic_defense")) this.magic_defense = int.Parse(dr["magic_defense"].ToString());
            if(dr.ContainsKey("game_coin_1")) this.game_coin_1 = int.Parse(dr["game_coin_1"].ToString());
            if(dr.ContainsKey("game_coin_2")) this.game_coin_2 = int.Parse(dr["game_coin_2"].ToString());
        }

	    /// <summary>
	    /// All nine values are bare integers in the order of the column list.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_training (\n" + 
            "id, training, success_percent, offense, defense, magic_offense, magic_defense, game_coin_1, game_coin_2)\n" + 
            "values(\n" + 
            id + ", " + training + ", " + success_percent + ", " + offense + ", " + defense + ", " + magic_offense + ", " + magic_defense + ", " + game_coin_1 + ", " + game_coin_2 + ")";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_training inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_training (id, training, success_percent, offense, defense, magic_offense, magic_defense, game_coin_1, game_coin_2) values";
        }

        /// <summary>
        /// Produces a tuple with nine comma-separated integers.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", " + training + ", " + success_percent + ", " + offense + ", " + defense + ", " + magic_offense + ", " + magic_defense + ", " + game_coin_1 + ", " + game_coin_2 + ")";    
        }
    }

    /// <summary>
    /// One row of mst_training_stone: a kind plus five numbered integer values.
    /// </summary>
    [Serializable]
    public class mst_TrainingStone :MstBase
    {
        public int id;
        public string name;
        public int kind;
        public int value_1;
        public int value_2;
        public int value_3;
        public int value_4;
        public int value_5;
        /// <summary>
        /// Like mst_Ticket.description, this field is excluded from serialization but still read
        /// and inserted, and it defaults to the empty string.
        /// </summary>
        [NonSerialized]
        public string description = string.Empty;        
        
        /// <summary>
        /// name and description are text, and kind and value_1 to value_5 are parsed as integers.
        /// </summary>
        public mst_TrainingStone(DataRow dr) 
        {
            if(dr.ContainsKey("id")) this.id = int.Parse(dr["id"].ToString());
            if(dr.ContainsKey("name")) this.name = dr["name"].ToString();
            if(dr.ContainsKey("kind")) this.kind = int.Parse(dr["kind"].ToString());
            if(dr.ContainsKey("value_1")) this.value_1 = int.Parse(dr["value_1"].ToString());
            if(dr.ContainsKey("value_2")) this.value_2 = int.Parse(dr["value_2"].ToString());
            if(dr.ContainsKey("value_3")) this.value_3 = int.Parse(dr["value_3"].ToString());
            if(dr.ContainsKey("value_4")) this.value_4 = int.Parse(dr["value_4"].ToString());
            if(dr.ContainsKey("value_5")) this.value_5 = int.Parse(dr["value_5"].ToString());
            if(dr.ContainsKey("description")) this.description = dr["description"].ToString();
        }

	    /// <summary>
	    /// name and description are escaped. The five values are written in their numeric order
	    /// between kind and description.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_training_stone (\n" + 
            "id, name, kind, value_1, value_2, value_3, value_4, value_5, description)\n" + 
            "values(\n" + 
            id + ", '" + SqlText.Escape(name) + "', " + kind + ", " + value_1 + ", " + value_2 + ", " + value_3 + ", " + value_4 + ", " + value_5 + ", '" + SqlText.Escape(description) + "')";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

        /// <summary>
        /// Head for batched mst_training_stone inserts.
        /// </summary>
        public override string InsertValuesInit()
        {
            return "insert into mst_training_stone (id, name, kind, value_1, value_2, value_3, value_4, value_5, description) values";
        }

        /// <summary>
        /// Tuple matching the nine columns of InsertValuesInit.
        /// </summary>
        public override string InsertValues()
        {
            return "(" + id + ", '" + SqlText.Escape(name) + "', " + kind + ", " + value_1 + ", " + value_2 + ", " + value_3 + ", " + value_4 + ", " + value_5 + ", '" + SqlText.Escape(description) + "')";    
        }
    }

    /// <summary>
    /// One row of mst_version, keyed by text rather than an integer id. Only InsertDatabase is
    /// overridden here.
    /// </summary>
    [Serializable]
    public class mst_Version :MstBase
    {
        public string key;
        public int version_type;
        public string version;
        
        /// <summary>
        /// key and version are copied as text, and only version_type must parse as an integer.
        /// </summary>
        public mst_Version(DataRow dr) 
        {
            if(dr.ContainsKey("key")) this.key = dr["key"].ToString();
            if(dr.ContainsKey("version_type")) this.version_type = int.Parse(dr["version_type"].ToString());
            if(dr.ContainsKey("version")) this.version = dr["version"].ToString();
        }

	    /// <summary>
	    /// Starts with the escaped key literal because this table has no numeric id. version is
	    /// also kept as escaped text rather than a number.
	    /// </summary>
	    public override bool InsertDatabase()
        {
            string sql = "insert into mst_version (\n" + 
            "key, version_type, version)\n" + 
            "values(\n" + 
            "'" + SqlText.Escape(key) + "', " + version_type + ", '" + SqlText.Escape(version) + "')";
            
            return SqliteManager.ExecuteNonQuery(sql);    
        }

    }
}
