#!/usr/bin/env python3
# Stand-in for the outside e-mail service that the code hands its mail to: ZealMessageUtility.SendEmail /
# InsertEmailData only queue each message in EMAIL_MESSAGES_T ("Email Sent Successfully to Email Service");
# the service sends them. This one sends every message of the queue once by SMTP to the local sink (its
# text then shows in run/smtp.log) and leaves the rows as the code wrote them, so the code's own queue and
# inquiry screens stay as they are. Sent messages are remembered in run/mailqueue.sent.
# Usage: mailqueue.py [smtp_host] [smtp_port] [seconds between looks]   (start.sh runs it)
import hashlib
import json
import os
import smtplib
import subprocess
import sys
import time
from email.charset import Charset
from email.mime.text import MIMEText

host = sys.argv[1] if len(sys.argv) > 1 else "127.0.0.1"
port = int(sys.argv[2]) if len(sys.argv) > 2 else 1025
interval = float(sys.argv[3]) if len(sys.argv) > 3 else 1.0
top = os.path.dirname(os.path.dirname(os.path.dirname(os.path.abspath(__file__))))
sent_file = os.path.join(top, "run", "mailqueue.sent")

KEYS = """select coalesce(json_agg(m order by m.message_id), '[]') from (
  select message_id, toemail, subject, creation_date from email_messages_t where toemail is not null) m"""
MESSAGE = """select json_agg(m) from (
  select message_id, fromemail, toemail, email_cc, subject, message_text, creation_date from email_messages_t
   where message_id = %d and toemail is not null) m"""


def query(sql):
    env = dict(os.environ, PGPASSWORD="welnelix")
    out = subprocess.run(["psql", "-X", "-At", "-h", "127.0.0.1", "-U", "welnelix", "welnelix", "-c", sql],
                         capture_output=True, text=True, env=env, timeout=60)
    if out.returncode != 0:
        raise RuntimeError(out.stderr.strip())
    return json.loads(out.stdout or "null") or []


def key(m):
    return hashlib.sha1(json.dumps([m["message_id"], m["creation_date"], m["toemail"], m["subject"]]).encode()).hexdigest()


def send(m):
    cs = Charset("utf-8")
    cs.body_encoding = None  # the text as it is, readable in the sink's log
    msg = MIMEText(m["message_text"] or "", "html", cs)
    msg["Subject"] = m["subject"] or ""
    msg["From"] = m["fromemail"] or "noreply@localhost"
    msg["To"] = m["toemail"]
    if m.get("email_cc"):
        msg["Cc"] = m["email_cc"]
    rcpt = [a.strip() for a in (m["toemail"] + "," + (m.get("email_cc") or "")).replace(";", ",").split(",") if a.strip()]
    with smtplib.SMTP(host, port, timeout=30) as s:
        s.sendmail(msg["From"], rcpt, msg.as_string())


def main():
    with open(os.path.join(top, "run", "mailqueue.pid"), "w") as f:  # its own pid (python3 may be a wrapper's child)
        f.write(str(os.getpid()))
    done = set()
    if os.path.exists(sent_file):
        with open(sent_file) as f:
            done = set(line.strip() for line in f)
    while True:
        try:
            for head in query(KEYS):
                k = key(head)
                if k in done:
                    continue
                m = next((x for x in query(MESSAGE % int(head["message_id"])) if key(x) == k), None)
                if m is None:
                    continue
                send(m)
                done.add(k)
                with open(sent_file, "a") as f:
                    f.write(k + "\n")
                print("sent message %s to %s: %s" % (m["message_id"], m["toemail"], m["subject"]), flush=True)
        except Exception as e:  # the database or the sink not there yet: try again
            print("mailqueue: %s" % e, flush=True)
        time.sleep(interval)


if __name__ == "__main__":
    main()
