/*
 * SMTP sending settings: the sender address and password, the server and port, plus To, CC and BCC
 * recipient strings.
 */
namespace FenleRex.DordaTia.Models
{
    public class EmailCredentials
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string SMTPServer { get; set; }
        public int SMTPPort { get; set; }
        public string EmailTo { get; set; }
        public string EmailCC { get; set; }
        public string EmailBCC { get; set; }
    }
}
