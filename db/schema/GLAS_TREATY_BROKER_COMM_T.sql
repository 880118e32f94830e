-- GLAS_TREATY_BROKER_COMM_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.TreatyRates.cs
-- Placed here from unqualified use in joins (table not certain): BASED_ON, COMM_PAYABLE
create table glas_treaty_broker_comm_t (
    org_id              numeric,
    based_on            timestamp(0),
    broker_code         varchar,
    comm_payable        numeric,
    treaty_code         numeric,
    treaty_detail_code  numeric
);
