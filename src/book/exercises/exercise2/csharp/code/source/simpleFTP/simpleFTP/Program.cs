using System;
using System.Net;
using System.IO;

namespace simpleFTP {
    class Program {
        // Connect to ftp://{host} and set a remote request to login using the supplied @param credentials.
        static FtpWebRequest connect(String host, NetworkCredential credentials) {
            // Construct request
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + host);

            // Sets our credentials.
            request.Credentials = credentials;

            // We'll want to close each connection after completing one command.
            request.KeepAlive = false;

            // Default type is binary, passive mode is good.
            request.UseBinary = true;
            request.UsePassive = true;

            return request;
        }

        // Given a vaild FTP request, list the content of the current remote working directory.
        static void getFolder(FtpWebRequest request) {
            // The method must be set before GetResponse, which is what actually sends the request.
            request.Method = WebRequestMethods.Ftp.ListDirectory;
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream);

            Console.WriteLine(reader.ReadToEnd());

            reader.Close();
            response.Close();
        }

        static void upload(String host, String fileURL, String folder, NetworkCredential credential) {
            // Split the file URL given, and select the last category
            String[] temp = fileURL.Split('/');
            // Only '/' separates segments, so a path using '\' stays whole, and a path ending in
            // '/' yields an empty name.
            String fileName = temp[temp.Length - 1];
            
            // Construct a webClient to send the requested file
            using (WebClient client = new WebClient()) {
                client.Credentials = credential;
                client.UploadFile("ftp://" + host + "/" + (folder.Trim('/') + "/" + fileName).TrimStart('/'), WebRequestMethods.Ftp.UploadFile, fileURL);
            }
        }

        static void Main (string[] args) {
            // FTP commands are;
            // get HOST USERNAME PASSWORD (- list the current directory)
            // upload HOST USERNAME PASSWORD FOLDER FILE (- uploads the file FILE and puts in the FOLDER folder)
            String type = args[0];
            // Fewer than four arguments throws IndexOutOfRangeException.
            String host = args[1];
            String username = args[2];
            String password = args[3];

            // Create credential for user login
            NetworkCredential credentials = new NetworkCredential(username, password);

            // Create a FTP Request
            FtpWebRequest request = connect(host, credentials);

            // Executes then closes the connection.
            switch(type) {
                case "get":
                    getFolder(request);
                    break;
                case "upload":
                    // Upload uses its own WebClient, so the request built by connect is never sent
                    // here.
                    String folder = args[4];
                    String fileURL = args[5];
                    upload(host, fileURL, folder, credentials);
                    break;
                // Unknown commands send nothing.
                default:
                    break;
            }
        }

    }
}
