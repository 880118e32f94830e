/*
 * Keeps the image rows attached to setup messages in HCM.MESSAGE_IMAGES_T and removes their files
 * from disk. Save inserts or updates each record. A new image id is one more than the largest id
 * in the whole table. Delete removes the file from the message's upload folder before deleting the
 * row, but only after checking that the resolved path stays inside that folder. Reads return a
 * message's images, a single image, or the images of messages that have already started.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using FenleRex.BelvaVia.Utils;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.OnBoarding;

namespace FenleRex.WelneLix.Services.OnBoarding
{
    public class MessageImageService
    {


        public string GetLoginUser()
        {
            return UserGlobals.GetUserName();
        }

        private static String SqlText(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void Save(FenleRex.WelneLix.Models.OnBoarding.MessageImage[] records)
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();

            foreach (FenleRex.WelneLix.Models.OnBoarding.MessageImage record in records)
            {

                query = null;
                // IMAGE_ID 0 means new. The id starts at 1 and is replaced by max+1 across all
                // messages, so numbering runs over the whole table, not per message. For example,
                // with ids 4 and 7 stored anywhere, the new image gets 8.
                if (record.IMAGE_ID == 0)
                {

                    record.IMAGE_ID = 1;
                    query = "select nvl(max(IMAGE_ID),0)+1 from HCM.MESSAGE_IMAGES_T";

                    DataTable dt = DB.ExecuteQuery(query);
                    if (dt.Rows.Count > 0)
                    {
                        record.IMAGE_ID = Convert.ToInt32(dt.Rows[0][0].ToString());
                    }

                    query = "insert into HCM.MESSAGE_IMAGES_T (MESSAGE_ID,IMAGE_ID,IMAGE_DESC,IMAGE_LOCATION,CREATED_BY,CREATION_DATE) ";

                    query += " values ('" + record.MESSAGE_ID.ToString() + "','" + record.IMAGE_ID.ToString() + "','" + SqlText(record.IMAGE_DESC) + "','" + SqlText(record.IMAGE_LOCATION) + "','" + GetLoginUser() + "'," + sysdate + ") ";




                }
                else
                {

                    query = "update HCM.MESSAGE_IMAGES_T set IMAGE_DESC='" + SqlText(record.IMAGE_DESC) + "',IMAGE_LOCATION='" + SqlText(record.IMAGE_LOCATION) + "',LAST_UPDATED_BY='" + GetLoginUser() + "',LAST_UPDATE_DATE=" + sysdate + " ";
                    query += " where MESSAGE_ID='" + record.MESSAGE_ID.ToString() + "' and IMAGE_ID='" + record.IMAGE_ID.ToString() + "'  ";
                }

                DB.ExecuteDML(query);
            }

        }




        /// <summary>
        /// Files live under HCM_UPLOAD_PATH/Messages_&lt;MESSAGE_ID&gt;/IMAGE_LOCATION. If the path
        /// fails IsInsideFolder, the file stays on disk but the row is still deleted.
        /// </summary>
        public void Delete(FenleRex.WelneLix.Models.OnBoarding.MessageImage record)
        {

            String query = null;

            // First Physically Delete Image

            String uploaddir = CacheManager.GetReserveWord("HCM_UPLOAD_PATH");

            String messagedir = uploaddir + "/Messages_" + record.MESSAGE_ID.ToString();

            String fullfile = messagedir + "/" + record.IMAGE_LOCATION;

            if (IsInsideFolder(messagedir, fullfile))
            {
                // File.Delete does not throw when the file is already gone, so a missing file does
                // not stop the row from being deleted.
                System.IO.File.Delete(fullfile);
            }


            query = "delete from HCM.MESSAGE_IMAGES_T ";
            query += " where MESSAGE_ID='" + record.MESSAGE_ID.ToString() + "' and IMAGE_ID='" + record.IMAGE_ID.ToString() + "'  ";

            DB.ExecuteDML(query);

        }

        /// <summary>
        /// Resolves both paths to absolute form, so any '..' segments in IMAGE_LOCATION are applied
        /// first. The file path must then start with the folder plus one separator. That separator
        /// keeps a sibling folder such as Messages_12 from passing as inside Messages_1. The
        /// comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(String folder, String file)
        {
            String basePath = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            String filePath = System.IO.Path.GetFullPath(file);
            return filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public DataTable GetData(Int32 MessageId)
        {
            String query = "select * from HCM.MESSAGE_IMAGES_T where MESSAGE_ID='" + MessageId.ToString() + "' ";
            return DB.ExecuteQuery(query);
        }

        public DataTable GetData(Int32 MessageId, Int32 ImageId)
        {
            String query = "select * from HCM.MESSAGE_IMAGES_T where MESSAGE_ID='" + MessageId.ToString() + "' and IMAGE_ID='" + ImageId.ToString() + "'";
            return DB.ExecuteQuery(query);
        }


        /// <summary>
        /// Images of every message whose MESSAGE_START_DATE is earlier than the database's current
        /// date. End dates are not checked here, so images of ended messages are included.
        /// </summary>
        public DataTable GetData()
        {
            String sysdate = DBSyntax.GetSysdateSyntax();
            String query = DBSyntax.GetSysdate();


            query = "select MESSAGE_ID,IMAGE_ID,IMAGE_LOCATION,IMAGE_DESC from HCM.MESSAGE_IMAGES_T ";
            query += " where MESSAGE_ID in (select MESSAGE_ID from HCM.MESSAGE_SETUP_T where MESSAGE_START_DATE < " + sysdate + ")";

            return DB.ExecuteQuery(query);
        }

    }

}
