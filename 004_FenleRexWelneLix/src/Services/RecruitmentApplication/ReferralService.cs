/*
 * Runs the referral read queries. GetCustomValues lists referrals with relationship description,
 * job title, the referred person's full name and the referring user. GetAttachmentType lists one
 * referral's attachments with their type description. Both translate stored codes through the
 * GEN_PARAM header/detail tables, filtered by setup name, and quote model values inline after
 * doubling single quotes.
 */
using System;
using System.Linq;
using FenleRex.DordaTia.Models;
using FenleRex.DordaTia.Utils;
using FenleRex.BelvaVia.Utils;
using System.Data;
using FenleRex.WelneLix.CalvoVio;
using FenleRex.WelneLix.Models.RecruitmentApplication;

namespace FenleRex.WelneLix.Services.RecruitmentApplication
{
    public class ReferralService
    {
        public DataTable GetCustomValues(ReferralModel model)
        {
            string selectQuery = "select tc.DESCRIPTION AS REFERRAL_RELATION_DESC,Jb.POSTING_TITLE AS JOB_TITLE_DESC,tk.FIRST_NAME ||' '||tk.LAST_NAME AS FULL_NAME, tk.*,b.USERID,b.USERNAME AS REFERRALS from REC_REFERAL_T tk ";
            // REFERRED_BY is matched against SM_USERS_T.USERID, so REFERRALS holds the referring
            // user's USERNAME.
            selectQuery += "left join SM_USERS_T  b on (b.USERID=tk.REFERRED_BY)  ";
            selectQuery += "left join REC_JOB_OPENING_T  Jb on (Jb.JOB_OPENING_ID=tk.JOBPOSTING)  ";
            selectQuery += "left join GEN_PARAM_SETUPHD_T tb on tk.ORG_ID=tb.ORG_ID ";
            selectQuery += "left join GEN_PARAM_SETUP_DTL_T tc ON tk.RELATIONSHIP = tc.ABBREVIATION ";
            selectQuery += "and tb.ORG_ID=tc.ORG_ID and tb.APPLICATION_ID=tc.APPLICATION_ID and tb.SETUP_ID=tc.SETUP_ID ";
            // Because b.ACTIVE and tb.SETUP_NAME are tested in WHERE, only referrals with a
            // referring user whose ACTIVE is '1' and a 'Referral Relationship' header are
            // returned, despite the left joins.
            selectQuery += "where b.ACTIVE='1' and tk.ORG_ID='" + Convert.ToString(model.ORG_ID)?.Replace("'", "''") + "' and tb.SETUP_NAME='Referral Relationship' ";
                        
            return DB.ExecuteQuery(selectQuery);
        }
        public DataTable GetAttachmentType(ReferralModel model)
        {
            String sqlQuery = "SELECT a.*,c.DESCRIPTION AS ATTACHMENT_TYPE_DESCRIPTION FROM REC_REFR_ATTACH_T a ";
            // The header is joined on org alone; the SETUP_NAME filter in WHERE picks the
            // 'Referral Attachments' setup and drops attachments without that header.
            sqlQuery += "left join GEN_PARAM_SETUPHD_T b on a.ORG_ID=b.ORG_ID ";
            sqlQuery += "left join GEN_PARAM_SETUP_DTL_T c ON a.ATTACHMENT_TYPE = c.ABBREVIATION ";
            sqlQuery += "and b.ORG_ID=c.ORG_ID and b.APPLICATION_ID=c.APPLICATION_ID and b.SETUP_ID=c.SETUP_ID ";
            sqlQuery += "WHERE a.ORG_ID='" + Convert.ToString(model.ORG_ID)?.Replace("'", "''") + "'and b.SETUP_NAME='Referral Attachments' ";
            // REFR_ID is unqualified here and is compared as a quoted value with single quotes
            // doubled.
            sqlQuery += " and REFR_ID='" + Convert.ToString(model.REFER_ID)?.Replace("'", "''") + "' ";

            return DB.ExecuteQuery(sqlQuery);
        }

    }
}
