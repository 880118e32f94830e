-- MESSAGE_STATUS_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ProposalEntryService.MessageAndEmailInquiry.cs, SMSEmailInquiryService.cs
create table message_status_setup_t (
    status_description  varchar,
    status_id           numeric
);
