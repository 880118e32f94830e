-- Audit rows written by 001 LogHelper.InsertAuditLogs (from DBService save/update/delete).
create table audit_logs_t (
    serial_no  numeric,
    tablename  varchar,
    userid     varchar,
    log_date   timestamp(0),
    sql_query  varchar
);
