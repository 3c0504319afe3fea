/*
 * Builds a 13-hex-digit code from the SHA-1 hash of an ID string and validates such codes without
 * the ID. The builder takes ten hash digits, adds three check digits derived from other hash
 * digits, swaps characters a hash-derived number of times using the fixed pair table, then adds
 * dashes and uppercases the result. The checker strips dashes, requires a nonzero 13-digit hex
 * value, undoes the swaps in reverse order and recomputes the three check digits from the restored
 * characters.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public class InfectionSerial {
    //直線状に並べた配置の番地
    //(チェックサム,0,1,シリアルコード)

    //チェックサム用１桁生成
    static readonly int[] ES_A = new int[] { 2, 6 };
    //チェックサム用２桁生成
    static readonly int[] ES_B = new int[] { 8 };
    //チェックサム用３桁生成
    static readonly int[] ES_C = new int[] { 4, 0 };

    //A,B,Cの数値限界値
    static readonly int ES_NUM_A = 0x7 + 1;
    /// <summary>
    /// Moduli of 8, 11 and 14 keep each check value to one lowercase hex digit: 0–7, 0–a and 0–d.
    /// </summary>
    static readonly int ES_NUM_B = 0xA + 1;
    static readonly int ES_NUM_C = 0xD + 1;

    //文字並び変更番地配列
    static readonly int[] ES_SHUFFLE_NUM = new int[] { 2, 6 };

    //文字並び変更番地設定
    static readonly int[] ES_SHUFFLE_SET = new int[] {
	    0x3, 0x9, 
	    0x0, 0x5, 
	    0xB, 0x1, 
	    0x4, 0xC, 
	    0xA, 0x8, 
	    0x4, 0x3, 
	    0x8, 0x7, 
	    0x9, 0xB, 
	    0xA, 0x5, 
	    0x0, 0xC, 
	    0xA, 0x4, 
	    0xC, 0x8, 
	    0x0, 0x5, 
	    0xB, 0x3, 
	    0x7, 0x9, 
	    0x1, 0x0, 
	    0x4, 0x8, 
	    0x9, 0xB, 
	    0xA, 0x3, 
	    0x7, 0xC, 
	    0xB, 0x4, 
	    0x1, 0x5, 
	    0xA, 0x7, 
	    0x9, 0xC, 
	    0x8, 0x3, 
	    0x3, 0x8, 
	    0x0, 0xA, 
	    0x7, 0xC, 
	    0x4, 0x5, 
	    0x9, 0xB, 
	    0x3, 0xB, 
	    0x1, 0xC,
	};
    /// <summary>
    /// 製品IDから感染シリアルを生成する
    /// </summary>
    public static string create_infection_serial(string id_str)
    {
	    //SHA1ハッシュ値算出
	    SHA1CryptoServiceProvider cSHA1 = new SHA1CryptoServiceProvider();
	    // The ID is hashed as UTF-8. AppendFormat with X2 then gives 40 uppercase hex characters.
	    Byte[] inBytes = System.Text.Encoding.UTF8.GetBytes(id_str);
	    Byte[] outBytes = cSHA1.ComputeHash(inBytes);
	
	    //16進数表記に直す
	    System.Text.StringBuilder outstr = new System.Text.StringBuilder();
	    for (int i = 0; i < outBytes.Length; i++)
	    {
		    outstr.AppendFormat("{0:X2}", outBytes[i]);
	    }
		string hash_str = outstr.ToString();

		//チェックサム用３桁生成
		long check0 =
			hex(substr(hash_str, ES_A[0], ES_A[0]+1)) +
			hex(substr(hash_str, ES_A[1], ES_A[1]+1));
		// check0 above sums the two-digit hex values at 2–3 and 6–7, e.g. "1F" and "A0" give
		// 31+160 = 191, and 191 % 8 = 7. check1 reads hash digits 8–9.
		long check1 =
			hex(substr(hash_str, ES_B[0], ES_B[0]+1));
		// check2 sums digits 4–5 and 0–1. The code below is laid out as hash 0–7, check0 at 8,
		// hash 8–9 at 9–10, check1 at 11 and check2 at 12.
		long check2 =
			hex(substr(hash_str, ES_C[0], ES_C[0]+1)) +
			hex(substr(hash_str, ES_C[1], ES_C[1]+1));

		//感染シリアルコード生成
		string created_code =
			//0番地から7番地全8文字
			substr(hash_str, 0, 7) +
			//プログラム上ここでチェックサム０を挿入
			to_s(check0 % ES_NUM_A) +
			//8番地から9番地
			substr(hash_str, 8, 9) +
			//プログラム上ここでチェックサム１を挿入
			to_s(check1 % ES_NUM_B) +
			//プログラム上ここでチェックサム２を挿入
			to_s(check2 % ES_NUM_C);

		//送り番号に応じた文字符号入替え
		int shuffle_num = (int)(hex(hash_str[ES_SHUFFLE_NUM[0]]) + hex(hash_str[ES_SHUFFLE_NUM[1]]));
		char[] created_code_char_arry = created_code.ToCharArray();
		// Each step swaps the two positions named by the next table pair, in table order.
		for (int i = 0; i < shuffle_num; i++)
		{
		 char chg_char_work = created_code_char_arry[ES_SHUFFLE_SET[(i * 2) + 1]];
	     created_code_char_arry[ES_SHUFFLE_SET[(i * 2) + 1]] = created_code_char_arry[ES_SHUFFLE_SET[i * 2]];
		 created_code_char_arry[ES_SHUFFLE_SET[i * 2]] = chg_char_work;
		}
		// The code is then grouped 4-4-5, e.g. "XXXX-XXXX-XXXXX". ToUpper only affects the check
		// digits, since the hash digits are already uppercase.
		created_code = new string(created_code_char_arry);

		//見やすいように区切る
		created_code = 
			substr(created_code, 0, 3) + "-" + 
			substr(created_code, 4, 7) + "-" + 
			substr(created_code, 8, 12);

		//大文字にして返す
		return created_code.ToUpper();
    }
    /// <summary>
    /// 感染シリアルをチェックする
    /// </summary>
    public static bool check_infection_serial(string s)
    {
	    //　文字列の「-」の文字を消す
	    s = s.Replace("-", "");

	    //フラグ生成
	    bool is_check_serial = (s.Length == 13);			//文字数13ケタ
	    // Thirteen hex digits need 52 bits, so the value fits in a long. TryParse rejects any
	    // non-hex character, and an all-zero code is refused.
	    is_check_serial = (is_check_serial) ? (long.TryParse(s, System.Globalization.NumberStyles.AllowHexSpecifier, null, out long serial_num) && serial_num != 0) : is_check_serial;	//16進数で全部0じゃない

	    char[] repair_code_char_arry = s.ToCharArray();

	    //シャッフルされた文字列の解除
	    if(is_check_serial){
		    //送り文字キー設定
		    int shuffle_num = (int)(hex(s[ES_SHUFFLE_NUM[0]]) + hex(s[ES_SHUFFLE_NUM[1]]));	
		    // Each swap is its own inverse, so replaying the pairs from last to first restores the
		    // unshuffled order.
		    for (int i = shuffle_num - 1; i >= 0; i--)
		    {
		     char chg_char_work = repair_code_char_arry[ES_SHUFFLE_SET[(i * 2) + 1]];
		     repair_code_char_arry[ES_SHUFFLE_SET[(i * 2) + 1]] = repair_code_char_arry[ES_SHUFFLE_SET[i * 2]];
		     repair_code_char_arry[ES_SHUFFLE_SET[i * 2]] = chg_char_work;
		    }
	    }
	    //解読された生成文字
	    string repair_code = new string(repair_code_char_arry);
	    //データ正当性チェック
	    is_check_serial = (is_check_serial) ? ((hex(substr(repair_code, ES_A[0], ES_A[0]+1)) + hex(substr(repair_code, (ES_A[1]), ES_A[1]+1)))% ES_NUM_A == hex(repair_code[8])) : is_check_serial;
	    // The hash digits 8–9 now sit one place later, at 9–10, because check0 was inserted before
	    // them.
	    is_check_serial = (is_check_serial) ? ((hex(substr(repair_code, ES_B[0]+1, ES_B[0]+2)))% ES_NUM_B == hex(repair_code[11])) : is_check_serial;
	    is_check_serial = (is_check_serial) ? ((hex(substr(repair_code, (ES_C[0]), ES_C[0]+1)) + hex(substr(repair_code, (ES_C[1]), ES_C[1]+1)))% ES_NUM_C == hex(repair_code[12])) : is_check_serial;

	    return is_check_serial;
    }

    /// <summary>
    /// long.Parse throws on non-hex input. In the checker it runs only after TryParse has passed.
    /// </summary>
    static private long hex(char c)
    {
	    return hex(c.ToString());
    }
    static private long hex(string s)
    {
	    return long.Parse(s, System.Globalization.NumberStyles.HexNumber);
    }
    /// <summary>
    /// end is inclusive, e.g. substr(s, 8, 12) returns five characters.
    /// </summary>
    static private string substr(string s, int start, int end)
    {
	    return s.Substring(start, end - start + 1);
    }
    static private string to_s(long num)
    {
	    return num.ToString("x");
    }
}
