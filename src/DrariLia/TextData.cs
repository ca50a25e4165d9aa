/*
 * Holds one JSON document of texts on the shared Instance and looks strings up by section name and
 * numeric ID. The document comes from a TextAsset, either synchronously through Resources.Load in
 * Load or over several frames through the LoadTextFile coroutines via CMNResources.yieldLoad.
 * Every path runs the text through Stringify and parses it with LitJson's JsonMapper. GetText then
 * reads data[name] and, inside it, a key built from the ID, returning a placeholder when anything
 * is missing.
 */
using UnityEngine;
using System.Collections;
using LitJson;

namespace DrariLia
{
    /*	---------------------------------------------------------------------------------------- */
    //! LSJON TEXT for ResourcesLoadクラス
    /*	---------------------------------------------------------------------------------------- */
    public class TextData : CMNBehaviour<TextData>
    {
        protected JsonData      data                        ;
        protected string        m_Path      = string.Empty  ;
        protected string        m_FileName  = string.Empty  ;

        public TextData() { }

        /// <summary>
        /// テキストID（値はIDそのもの。int からキャストして使う）
        /// </summary>
        public enum ETextType
        {
        }

        /*	---------------------------------------------------------------------------------------- */
        //! 文章
        /*	---------------------------------------------------------------------------------------- */
        private static string Stringify(string content)        { return content.Replace("\\\\n", "\\n\\t"); }

        /*	---------------------------------------------------------------------------------------- */
        //! ロード
        /*	---------------------------------------------------------------------------------------- */
        public void Load(string path, string fileName)
        {
            // The path is recorded even when data is already loaded, so a later parameterless
            // LoadTextFile call reads from it.
            m_Path      = path      ;
            m_FileName  = fileName  ;

            // Parsing happens only while this object's data is still null, and the result is
            // stored on Instance.
            if (data == null)
            {
                TextAsset       txt     = Resources.Load(path + fileName, typeof(TextAsset)) as TextAsset   ;
                if (txt != null)
                {
                    // Stringify turns each escaped backslash-n in the raw file into \n\t, so after
                    // JSON parsing a written a\\nb becomes a, newline, tab, b.
                    string      text    = Stringify(txt.text)   ;
                    TextData.Instance.data = JsonMapper.ToObject(text)  ;
                }               
            }
        }

        /*	---------------------------------------------------------------------------------------- */
        //! ロード
        /*	---------------------------------------------------------------------------------------- */
        public static IEnumerator LoadTextFile()
        {
            // Reuses the path and file name recorded by the most recent Load on Instance.
            string      path    = Instance.m_Path + Instance.m_FileName     ;
            TextAsset   txt     = null                                      ;
        
            yield return Instance.StartCoroutine(CMNResources.yieldLoad<TextAsset>(Instance, path, (_txt) => { txt = _txt ; }, false ))   ;
            
            // A failed load leaves any previously parsed data in place. A successful one replaces
            // it, unlike Load, which skips parsing when data exists.
            if (txt != null)
            {
                string  text    = Stringify(txt.text)   ;
                TextData.Instance.data = JsonMapper.ToObject(text)  ;
            }
            
            yield return null   ;
        }

        /*	---------------------------------------------------------------------------------------- */
        //! ロード
        /*	---------------------------------------------------------------------------------------- */
        public static IEnumerator LoadTextFile(string path, string fileName)
        {
            TextAsset   txt     = null                                      ;

            yield return Instance.StartCoroutine(CMNResources.yieldLoad<TextAsset>(Instance, path+fileName, (_txt) => { txt = _txt ; }, false ))     ;

                
            if (txt != null)
            {
                string  text    = Stringify(txt.text)   ;
                TextData.Instance.data = JsonMapper.ToObject(text)  ;
            }
            
            yield return null   ;
        }
       

        /*	---------------------------------------------------------------------------------------- */
        //! テキストデータを取得
        /*	---------------------------------------------------------------------------------------- */
        public static JsonData GetText() { return TextData.Instance.data ; }

        /*	---------------------------------------------------------------------------------------- */
        //! テキストデータを取得
        /*	---------------------------------------------------------------------------------------- */
        public static string GetText(string name, ETextType textID) { return GetText(name, (int)textID) ; }

        /*	---------------------------------------------------------------------------------------- */
        //! テキストデータを取得
        /*	---------------------------------------------------------------------------------------- */
        public static string GetText(string name, int textID) 
        { 
            // Returned unchanged when TextData.IsExist is false, no data is loaded, name is null
            // or empty, or the section or key is absent.
            string      text    = "non text..."                     ;

            if (TextData.IsExist == true && TextData.Instance.data != null  &&
                !string.IsNullOrEmpty(name) && ((IDictionary)TextData.Instance.data).Contains(name) &&
                ((IDictionary)TextData.Instance.data[name]).Contains("t" + textID.ToString("000000")))
            {
                // Keys are "t" plus the ID padded to six digits: ID 42 gives "t000042", while
                // 1234567 gives "t1234567", since the format only sets a minimum width.
                text    = TextData.Instance.data[name]["t" + textID.ToString("000000")].ToString()      ;
            }

            return text ;
        }

    }

}
