-- IL_RATING_CLASS_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, BulkGBAPSS.aspx.cs, ReportForWebFormChildIllustration.cs, ReportForWebFormChildillustrationRevised.cs and 10 more
create table il_rating_class_setup_t (
    org_id             numeric,
    rating_class_code  varchar,
    rating_class_desc  varchar,
    active             varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
