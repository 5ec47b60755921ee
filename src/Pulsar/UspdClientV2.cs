// Protocol of a type-2 USPD controller API (plain REST over HTTP, JSON bodies, UTF-8):
//   POST {base}/session   body {"login":"...","password":"..."}
//                         -> 200 {"token":"..."}; 401 on a wrong login or password.
//   PUT  {base}/struct    header "Authorization: Bearer <token>", body: the polling structure JSON
//                         -> 200, the structure is stored; 401 without a valid token; 400 if the
//                         body is not JSON.
//   GET  {base}/struct    header "Authorization: Bearer <token>" -> 200 with the stored JSON; 401
//                         without a valid token.
// {base} is "http://{ip}:{port}". stubs/uspd_stub.py is a stand-in controller for this protocol.
namespace Pulsar.USPD.ClientsV2
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Клиент API УСПД второго типа: открытие сессии и загрузка структуры опроса.
    /// </summary>
    public class UspdClientV2
    {
        private readonly string baseUrl;
        private string token;

        /// <summary>
        /// Вызывается перед отправкой запроса; sender - текст запроса (метод, адрес, тело).
        /// </summary>
        public EventHandler log_request;

        /// <summary>
        /// Вызывается по получении ответа; sender - текст ответа (код, тело).
        /// </summary>
        public EventHandler log_response;

        /// <param name="baseUrl">Адрес API, например http://127.0.0.1:4000</param>
        public UspdClientV2(string baseUrl)
        {
            this.baseUrl = baseUrl.TrimEnd('/');
        }

        /// <summary>
        /// Код ответа на последний запрос.
        /// </summary>
        public HttpStatusCode Status { get; private set; }

        /// <summary>
        /// Открыть сессию.
        /// </summary>
        /// <returns>true - сессия открыта</returns>
        public bool CreateSession(string login, string password)
        {
            token = null;
            string answer = Send("POST", "/session", JsonConvert.SerializeObject(new { login, password }));
            if (Status != HttpStatusCode.OK)
                return false;
            token = (string)JObject.Parse(answer)["token"];
            return true;
        }

        /// <summary>
        /// Загрузить структуру опроса (JSON) в УСПД.
        /// </summary>
        /// <returns>Код ответа</returns>
        public HttpStatusCode SetStruct(string json)
        {
            Send("PUT", "/struct", json);
            return Status;
        }

        private string Send(string method, string path, string body)
        {
            string url = baseUrl + path;
            log_request?.Invoke($"{method} {url}\r\n{body}", EventArgs.Empty);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.ContentType = "application/json; charset=utf-8";
            if (token != null)
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // Коды 4xx/5xx приходят исключением; ответ в нем.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                Status = response.StatusCode;
                string answer = reader.ReadToEnd();
                log_response?.Invoke($"{(int)Status} {Status}\r\n{answer}", EventArgs.Empty);
                return answer;
            }
        }
    }
}
