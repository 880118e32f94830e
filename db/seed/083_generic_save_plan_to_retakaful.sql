-- Generic-save child classes, plan to re-takaful: setup rows that no screen or route of this project writes.

-- The reserve word the need analysis reads before its agent KYC check (DBServiceChildProposalNeedAnalysis;
-- CacheManager.GetReserveWord throws when it is missing): the check on.
insert into sm_application_config_t (config_name, config_value)
select 'AGENT_KYC_MANDATORY', 'Y' where not exists (select 1 from sm_application_config_t c where c.config_name = 'AGENT_KYC_MANDATORY');

-- Underwriting periods of the individual life application in branch 2 of organisation 1 (as 030 gives branch 1's), where
-- the generic-save cases make their proposals: the code numbers proposals per branch (IL_PROPOSAL_NO), so theirs are not
-- numbered at the same time as the proposal tests' of branch 1.
insert into tk_period_setup_t (org_id, branch_id, application_id, fiscal_year, periond_number, start_period, from_date, to_date,
    undwt_status, claim_status, undwt_freeze_tag, claim_freeze_tag, status, created_by, creation_date)
select 1, 2, 13, y::varchar, 1, 'Y', make_date(y, 1, 1), make_date(y, 12, 31), 'O', 'O', 'N', 'N', 'O', 'seed', localtimestamp(0)
  from generate_series(2024, 2030) y
 where not exists (select 1 from tk_period_setup_t x where x.org_id = 1 and x.branch_id = 2 and x.application_id = 13 and x.fiscal_year = y::varchar);
