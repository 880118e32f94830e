-- Generic-save child classes RecAssQuestionCategory .. TreatySumInsuredRates: rows their hooks read
-- that no screen or route of the program writes.

-- A question of assessment 840401 under category P4CAT1 (DBServiceChildRecAssQuestionCategory.BeforeDelete
-- refuses to delete a category that a question uses; the assessment's questions are only read by the code).
insert into rec_assessment_quest_t (org_id, assessment_id, ass_ques_id, question, question_category, question_type, rating_type)
values (1, 840401, 'P4Q1', 'Describe a recent project', 'P4CAT1', 'T', 'N');

-- Interview and reinsurer numbers (DBServiceChildRecInterview, DBServiceChildReinsurerSetup): numbered per
-- organisation by the number generation codes of their models, with the reference formats the hooks name.
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'INTERVIEW_CODE', '6'), (1, 'REINSURER_CODE', '5');
insert into num_gen_setup_dtl_t (org_id, numgen_id, numgen_dtl_id, column_id, column_type, numgen_desc) values
    (1, 'INTERVIEW_CODE', '1', 'ORG_ID', 'C', 'Interview number per organisation'),
    (1, 'REINSURER_CODE', '1', 'ORG_ID', 'C', 'Reinsurer code per organisation');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value) values
    (1, 'INTERVIEW_REF_NO', 1, 1, 'F', 'INT-'),
    (1, 'INTERVIEW_REF_NO', 2, 2, 'DB', 'INTERVIEW_ID'),
    (1, 'REINSURER_REFERENCE', 1, 1, 'F', 'RI-'),
    (1, 'REINSURER_REFERENCE', 2, 2, 'DB', 'REINSURER_CODE');

-- Travel policy numbers (DBServiceChildTravelPolicy.BeforeSave): DOCUMENT_NUMBER is the branch's next number in the
-- length of TravelUtility.DocNoKey, POLICY_NUMBER the reference format TravelUtility.RefNoKey ("TRV-" and the document number).
insert into num_gen_setup_hd_t (org_id, numgen_id, number_length) values (1, 'TRAVEL_POLICY_NO', '6');
insert into doc_ref_format_dtl_t (org_id, code, doc_ref_id, display_order, expression_type, expression_value) values
    (1, 'TRAVEL_POLICY_NO', 1, 1, 'F', 'TRV-'),
    (1, 'TRAVEL_POLICY_NO', 2, 2, 'DB', 'DOCUMENT_NUMBER');
