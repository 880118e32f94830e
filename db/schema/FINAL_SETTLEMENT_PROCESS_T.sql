-- FINAL_SETTLEMENT_PROCESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildFinalSettlementProcess.cs, EmployeeSetupService.cs
create table final_settlement_process_t (
    org_id                numeric,
    eligible_for_rehire   varchar,
    employee_id           numeric,
    final_process_date    timestamp(0),
    final_settlement_tag  varchar,
    final_settlment_id    numeric,
    last_date             timestamp(0),
    notify_date           timestamp(0),
    reason                numeric,
    remarks               varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
