-- AML_SEARCH_HISTORY: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: SearchHistory.aspx.cs, WebCrawlerTestService.cs
create table aml_search_history (
    datetimestamp  timestamp(0),
    search_result  varchar,
    search_term    varchar,
    serial_no      numeric,
    user_id        varchar
);
