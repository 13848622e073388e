[Option]
ICBody = NY5Q026A
Client = Quaneno
