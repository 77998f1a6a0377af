-- The rows that the hooks read as settings. INSERT IGNORE leaves rows that are already there alone.

-- Messages (EN); {0} takes the message's parameter. E: the save is refused.
INSERT IGNORE INTO SMESSAGE (MessageID, LangId, MessageType, MessageText) VALUES
('000000', 'EN', 'E', 'This record already exists'),
('000005', 'EN', 'E', 'The organisational relations could not be updated {0}'),
('MDVAL3', 'EN', 'E', 'Movement {0} may not start before the open payroll period'),
('MDVAL4', 'EN', 'E', 'The employee office has no tax office'),
('MDVAL5', 'EN', 'E', 'Movement {0} changes the tax office before the open payroll period'),
('MDVAL6', 'EN', 'E', 'A change of tax office must start on the first of a month'),
('MDVAL7', 'EN', 'E', 'The employee already has a movement {0}'),
('MDVAL8', 'EN', 'E', 'The employee has no work schedule'),
('MDVAL9', 'EN', 'E', 'Overtime must last at least one hour'),
('MDVAL10', 'EN', 'E', 'Overtime is too old to be entered'),
('MDVAL11', 'EN', 'E', 'Absence may not be entered for a past year'),
('MDVAL12', 'EN', 'E', 'The absence is longer than the leave quota of its type'),
('MDVAL13', 'EN', 'E', 'The absence days could not be counted from the work schedule'),
('MDVAL14', 'EN', 'E', 'The next year''s quota could not be deducted'),
('MDVAL15', 'EN', 'E', 'The employee has no absence quota for this period'),
('MDVAL16', 'EN', 'E', 'The work schedule has no working day in this period'),
('MDVAL17', 'EN', 'E', 'The employee has no absence quota for this period'),
('MDVAL18', 'EN', 'E', 'The absence is longer than the remaining quota'),
('MDVAL19', 'EN', 'E', 'The employee has no absence quota for this period'),
('MDVAL20', 'EN', 'E', 'The absence is longer than the remaining quota'),
('MDVAL21', 'EN', 'E', 'This absence can be taken only once'),
('MDVAL22', 'EN', 'E', 'This absence can be taken only after a year of service'),
('MDPERSDATCEKKTPASABRI', 'EN', 'E', 'The employee is already stored as {0}'),
('MDPERSDATCEKFAMILY', 'EN', 'E', '{0} is already stored as a family member'),
('MDCEKGAPOK', 'EN', 'E', 'Basic salary {0} is above the maximum salary of the position'),
('TM0003', 'EN', 'E', 'The start date is after the end date'),
('ERECJOB', 'EN', 'E', 'This job is already applied for');

-- General parameters, valid 19000101 to 99991231.
INSERT IGNORE INTO PCMEPGENPARAM (Parameter, StartDate, EndDate, Value1) VALUES
('HR_MOV_TYPE_HIRING', '19000101', '99991231', '01'),
('HR_MOV_TYPE_APPOINTMENT', '19000101', '99991231', '03'),
('HR_MOV_TYPE_TERMINATE', '19000101', '99991231', '10'),
('EMPSTATTERMINATECODE', '19000101', '99991231', '0'),
('GAJIPOKOKWT', '19000101', '99991231', '1000'),
('HR_TM_TIME_COLLISION', '19000101', '99991231', '1'),
('HR_TM_ABSENCE_DEDUCTION_TYPE', '19000101', '99991231', '1'),
('ERECBLOCAPPLY', '19000101', '99991231', '''01'',''02''');

-- Time collisions: a TimeEvent record that meets a ReferenceCheck record gives MessageType.
INSERT IGNORE INTO PHRTMTIMECOL (TimeEvent, ReferenceCheck, MessageType) VALUES
('0016', '0018', 'E'), ('0016', '0019', 'E'), ('0019', '0018', 'E'), ('0018', '0019', 'E'), ('0018', '0016', 'E');

-- Master-data categories: time management (TM) and payroll (PY).
INSERT IGNORE INTO PCMEPMDCON (TableName, AppCat) VALUES
('PHRPA0016', 'TM'), ('PHRPA0018', 'TM'), ('PHRPA0019', 'TM'), ('PHRPA0004', 'PY'), ('PHRPA0005', 'PY');

-- Master-data configuration: tables whose changes concern payroll.
INSERT IGNORE INTO PCMMDCONF (TableName, Payroll) VALUES
('PHRPA0002', '1'), ('PHRPA0003', '1'), ('PHRPA0004', '1'), ('PHRPA0005', '1');
