-- IL_FUND_PRICE_HISTORY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildILStatementofUnitAllocation.cs, UnitAllocationLetter.aspx.cs, UnitReport.aspx.cs, UnitReportService.cs and 8 more
create table il_fund_price_history_t (
    org_id            numeric,
    bid_price         numeric,
    fund_code         numeric,
    serial_no         numeric,
    transaction_date  timestamp(0),
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
