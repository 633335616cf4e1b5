/*
 * Sends one HTTP request per Start call through Unity's WWW and runs it as a coroutine on a hidden
 * JsonThread object shared by every controller. The request is a POST when the constructor
 * parameters form key/value pairs and a GET otherwise. The parameter array becomes a form the
 * first time Form is read, which also fills Post for the log. When the request finishes or times
 * out, the callback gets the controller and the WWW, and the request is then logged, as an error
 * when anything failed.
 */
namespace JALNEDOR.Json2
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public class JsonController
    {
        // Form
        WWWForm _form;

        /// <summary>
        /// Created on first use, kept across scene loads and reused by every controller.
        /// </summary>
        protected static JsonThread JsonThread
        {
            get
            {
                if (_jsonThread == null)
                {
                    var obj = new GameObject("___JsonThread");
                    GameObject.DontDestroyOnLoad(obj);
                    _jsonThread = obj.AddComponent<JsonThread>();
                }

                return _jsonThread;
            }
        }

        static JsonThread _jsonThread = null;

        /// <summary>
        /// param alternates key and value: ("spot", 1, "userId", "abc") posts spot=1 and
        /// userId=abc.
        /// </summary>
        public JsonController(string url, params object[] param)
        {
            this.Url = url;
            this.Param = param;
        }

        public virtual string Url { get; protected set; }

        /// <summary>
        /// WWWに入れた値
        /// </summary>
        public object[] Param { get; protected set; }

        /// <summary>
        /// Stays null until Form builds the form, and only Log reads it.
        /// </summary>
        public Dictionary<string, string> Post { get; protected set; }

        /// <summary>
        /// FormはThread時に作る
        /// </summary>
        public virtual WWWForm Form
        {
            get
            {
                // The built form is cached. With no parameters, Form stays null and the request
                // goes out as a GET. An odd count also leaves _form null, so every later read of
                // Form tries the conversion again and logs the mismatch again.
                if (_form == null && Param != null && Param.Length != 0)
                {
                    Dictionary<string, string> post;
                    DictionaryToWWWForm(out _form, out post, Param);
                    this.Post = post;
                }

                return _form;
            }
        }

        /// <summary>
        /// Each call starts a separate request with the same parameters. A timeLimit of 0 waits
        /// until the request is done.
        /// </summary>
        public virtual JsonController Start(Action<JsonController, WWW> result = null, float timeLimit = 0f)
        {
            JsonThread.StartCoroutine(Thread(result, timeLimit));

            return this;
        }

        public virtual JsonController Start<T>(Action<T> result, float timeLimit = 0f) where T : JsonBase
        {
            JsonThread.StartCoroutine(Thread((json, www) =>
                {
                    if (result != null)
                    {
                        result(string.IsNullOrEmpty(www.error) ? Newtonsoft.Json.JsonConvert.DeserializeObject<T>(www.text) : null);
                    }
                }, timeLimit)
            );

            return this;
        }

        protected virtual IEnumerator Thread(Action<JsonController, WWW> result, float timeLimit = 0f)
        {
            using (var www = Form == null ? new WWW(Url) : new WWW(Url, Form))
            {
                // end is advanced only after each yield, so the elapsed time is measured in whole
                // frames. With timeLimit 5, the loop stops on the first frame whose measured time
                // reaches 5 seconds.
                var start = DateTime.Now;
                var end = DateTime.Now;
                var exception = string.Empty;

                while (true)
                {
                    if (www.isDone)
                    {
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            // This text only chooses an error-level log and adds detail to it; the
                            // callback still runs.
                            exception = "www.error:" + www.error + '\n';
                        }
                        else if (string.IsNullOrEmpty(www.text))
                        {
                            exception = "www.text:Null or Empty" + '\n';
                        }

                        break;
                    }
                    else if (timeLimit != 0f)
                    {
                        var sec = (end - start).TotalSeconds;

                        if (sec >= timeLimit)
                        {
                            // On a time-out the loop exits with isDone still false, so the
                            // callback gets an unfinished request and must check isDone itself.
                            exception += ":time out error";
                            break;
                        }
                    }

                    yield return null;
                    end = DateTime.Now;
                }

                // The caller gets its answer whether the request is done or timed out. Callback
                // exceptions are caught so that the request is still disposed and logged.
                try
                {
                    if (result != null)
                    {
                        result(this, www);
                    }
                }
                catch (Exception e)
                {
                    exception += e.Message + '\n' + e.StackTrace + '\n';
                }

                // Runs inside the using block, after the callback, so the WWW can still be read
                // when the log is written.
                this.Log(www, start, end, exception);
            }
        }

        /// <summary>
        /// Writes the URL, the posted pairs, the outcome, any exception text and the timings as one
        /// log entry, and also returns that text.
        /// </summary>
        protected virtual string Log(WWW www, DateTime start, DateTime end, string exception)
        {
            var sb = new StringBuilder();

            sb.Append(this.Url);

            if (this.Post != null)
            {
                foreach (var keyValue in Post)
                {
                    sb.Append('\n').Append(keyValue.Key).Append(':').Append(keyValue.Value);
                }
            }

            // A timed-out request logs only its isDone flag instead of its error and text.
            if (www.isDone)
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    sb.Append("\nError:").Append(www.error);
                }

                sb.Append("\nText:").Append(www.text);
            }
            else
            {
                sb.Append("\nWWW.isDone:").Append(www.isDone);
            }

            var hasException = !string.IsNullOrEmpty(exception);

            if (hasException)
            {
                sb.Append("\nException").Append(exception);
            }

            sb.Append("\nTime:").Append((end - start).TotalSeconds);
            sb.Append("\nStart:").Append(start);
            sb.Append("\nEnd:").Append(end);

            var log = sb.ToString();

            if (hasException)
            {
                Debug.LogError(log);
            }
            else
            {
                Debug.Log(log);
            }

            return log;
        }

        /// <summary>
        /// Form変換
        /// </summary>
        protected virtual void DictionaryToWWWForm(out WWWForm form, out Dictionary<string, string> post, params object[] param)
        {
            form = null;
            post = null;

            if (param == null)
            {
                return;
            }

            // Only an even count builds a form. Pairs whose value is null are left out of both the
            // form and Post.
            if ((param.Length % 2) == 0)
            {
                form = new WWWForm();
                post = new Dictionary<string, string>();

                for (int i = 1, count = param.Length; i < count; i += 2)
                {
                     if (param[i] == null)
                    {
                        continue;
                    }

                    // A key given twice makes post.Add throw, because Post is a Dictionary.
                    var key = param[i - 1].ToString();
                    var value = param[i];
                    var array = value as Array;

                    if (array == null)
                    {
                        // 通常
                        if (value == null)
                        {
                            form.AddField(key, null);
                            post.Add(key, null);
                        }
                        else
                        {
                            form.AddField(key, value.ToString());
                            post.Add(key, value.ToString());
                        }
                    }
                    else
                    {
                        // 配列の場合は、配列とその変数名をキーにして配列の数値をリストにして入れる事で解決
                        SetFromArray(ref form, key, array);
                        post.Add(key, ArrayToString(array));
                    }
                }
            }
            else
            {
                Debug.LogError("PostするkeyとSystem.Objectの数が一致していません");
            }
        }

        /// <summary>
        /// 配列対策
        /// </summary>
        protected virtual void SetFromArray(ref WWWForm form, string fieldName, Array array)
        {
            if (array == null)
            {
                return;
            }

            var enumrator = array.GetEnumerator();

            while (enumrator.MoveNext())
            {
                var current = enumrator.Current;

                if(current == null)
                {
                    form.AddField(fieldName, string.Empty);
                }
                else if (current.GetType().IsArray)
                {
                    SetFromArray(ref form, fieldName, current as Array);
                }
                else
                {
                    form.AddField(fieldName, current.ToString());
                }
            }
        }

        /// <summary>
        /// Formats an array for the log: {1, {2, 3}} gives "{1, {2, 3}}" and an empty array gives
        /// "{}". A null element contributes nothing between its separators.
        /// </summary>
        protected virtual string ArrayToString(Array array)
        {
            if (array == null)
            {
                return string.Empty;
            }

            StringBuilder log = null;
            var enumrator = array.GetEnumerator();

            while (enumrator.MoveNext())
            {
                if (log == null)
                {
                    log = new StringBuilder();
                    log.Append("{");
                }
                else
                {
                    log.Append(", ");
                }

                var current = enumrator.Current;

                var array2 = current as Array;

                if (array2 != null)
                {
                    log.Append(ArrayToString(array2));
                }
                else
                {
                    log.Append(current);
                }
            }

            if (log == null)
            {
                return "{}";
            }

            log.Append("}");

            return log.ToString();
        }
    }
}
