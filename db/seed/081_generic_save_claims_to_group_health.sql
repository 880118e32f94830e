-- Generic-save child classes ClaimCancellation .. GHBenefits: setup rows
-- that no screen or route of this project writes alone (a claim's benefits and assessments come from the claim's
-- registration and processing on a policy; a feedback's questions from a screen not in this project).

-- Claims GS081RS and GS081DR (organisation 1, branch 1, sub product 1): benefit 1 claims 1000, benefit 2 claims 500.
-- DBServiceChildClaimReserve checks a reserve against their total (1500) and gives each a share of every reserve.
insert into tk_claim_benefits_t (org_id, branch_id, sub_product_code, claim_no, application_id, claim_year, benefit_code, claim_amount)
select 1, 1, 1, v.c, 1, '2026', v.b, v.a from (values ('GS081RS', 1, 1000), ('GS081RS', 2, 500), ('GS081DR', 1, 1000), ('GS081DR', 2, 500)) v(c, b, a)
where not exists (select 1 from tk_claim_benefits_t x where x.org_id = 1 and x.claim_no = v.c and x.benefit_code = v.b);

-- Claims GS081ST and GS081DS: benefit 1's assessment 1, approved (A) at 800, which DBServiceChildClaimSettlement
-- settles against.
insert into tk_claim_assessment_t (org_id, branch_id, sub_product_code, claim_no, application_id, claim_year, benefit_code, assessment_id,
    assessment_amount, assessment_status)
select 1, 1, 1, v.c, '1', '2026', 1, 1, 800, 'A' from (values ('GS081ST'), ('GS081DS')) v(c)
where not exists (select 1 from tk_claim_assessment_t x where x.org_id = 1 and x.claim_no = v.c and x.assessment_id = 1);

-- A question of feedback 810001, which DBServiceChildFeedBack keeps the feedback for.
insert into lms_feedback_questions_t (org_id, feedback_id, question_id, question_description)
select 1, 810001, 1, 'Was the course clear?'
where not exists (select 1 from lms_feedback_questions_t x where x.org_id = 1 and x.feedback_id = 810001);
