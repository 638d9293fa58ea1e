using System.Net;

public class PatientWebClient : WebClient {
    protected override WebRequest GetWebRequest(System.Uri uri) {
        // SecurityProtocol is static, so this sets TLS 1.2 for every later request in the process,
        // not only for this client.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;//prob with https attempt to fullfill ssl / tls
        WebRequest w = base.GetWebRequest(uri);
        // WebRequest.Timeout is in milliseconds, so 1200000 ms is 1200 s.
        w.Timeout = 1200000; //20 minutes
        return w;
    }
}
